/*
 * Drives a pop-up from start to finish. A ReactionCollection holding one ShowPopUpReaction fires
 * against a PopUpManager. The assertions fix when the panel shows and hides, which localized lines
 * fill the title and description, and where each pop-up type and language breaks long text. All
 * blocks share one reaction and one localization asset, changing only type or language before
 * reacting again.
 */
using System.Reflection;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Localization;
using Quadanor.Core.Saver;
using Quadanor.Core.Settings;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PopUpTests : EngineTest
    {
        [Fact]
        public void ShowsLocalizedWrappedTextThenHidesAndStaysSilentWhileLoading()
        {
            // Listeners left on the shared language settings are dropped, so the later switch to
            // Chinese reaches only what this test builds.
            LanguageSettings.GetInstance().OnLanguageChanged.RemoveAllListeners();
            PopUpManager popUp = BuildPopUpManager();
            var loc = ScriptableObject.CreateInstance<ScriptableLocalization>();
            // Each JSON string is one language: the second is read by default and the third by
            // Chinese. The title keeps its default ID, so it gets entry 0; the description has ID
            // 1, so it gets entry 1. The index prefix never reaches the label.
            loc.AddLanguages(new[]
            {
                "{\"line\":[\"0_x\",\"1_x\"]}",
                "{\"line\":[\"0_Open the old wooden door\",\"1_The key lies under the stone\"]}",
                "{\"line\":[\"0_一二三四五六七八九十十一\",\"1_甲乙丙丁戊己庚辛壬癸子丑\"]}",
            });
            var reaction = ScriptableObject.CreateInstance<ShowPopUpReaction>();
            reaction.LanguageTitle = reaction.LanguageDescription = loc;
            reaction.IDLanguageDescription = 1;
            reaction.delay = 0.5f;
            reaction.Time = 2f;
            var host = Inactive("Reactions").AddComponent<ReactionCollection>();
            host.reactions = new Reaction[] { reaction };
            host.gameObject.SetActive(true);
            Engine.Frame();

            host.React();
            // The delay is 0.5 s, so the panel is hidden at 0.4 s and shown at 0.6 s. It stays up
            // for Time, 2 s, and is gone by 2.6 s.
            Engine.RunFor(0.4f);
            Assert.False(popUp.Panel.activeSelf);
            Engine.RunFor(0.2f);
            Assert.True(popUp.Panel.activeSelf);
            Assert.Equal("Open the old wooden\ndoor", popUp.Title.text);
            Assert.Equal("The key lies under the stone", popUp.Description.text);
            Engine.RunFor(2f);
            Assert.False(popUp.Panel.activeSelf);

            reaction.Type = PopUpType.LocationInfo;
            host.React();
            Engine.RunFor(0.6f);
            Assert.Equal("Open the old wooden door", popUp.Title.text);
            // LocationInfo leaves the title whole and cuts the description every 10 characters,
            // even mid-word.
            Assert.Equal("The key li\nes under t\nhe stone", popUp.Description.text);

            LanguageSettings.GetInstance().SetLanguage(eLanguage.Сhinese);
            reaction.Type = PopUpType.Hint;
            host.React();
            Engine.RunFor(0.6f);
            // With Hint in Chinese, both fields are cut after 10 characters.
            Assert.Equal("一二三四五六七八九十\n十一", popUp.Title.text);
            Assert.Equal("甲乙丙丁戊己庚辛壬癸\n子丑", popUp.Description.text);
            Engine.RunFor(2f);

            // A save replay in progress; GameBot's own loop is left out.
            var bot = Inactive("GameBot").AddComponent<GameBot>();
            typeof(GameBot).GetField("load", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bot, true);
            bot.enabled = false;
            bot.gameObject.SetActive(true);
            // Blanking the title lets the last assertion prove the reaction wrote no text while
            // the load flag was set.
            popUp.Title.text = "";
            host.React();
            Engine.RunFor(0.6f);
            Assert.False(popUp.Panel.activeSelf);
            Assert.Equal("", popUp.Title.text);
        }
    }
}
