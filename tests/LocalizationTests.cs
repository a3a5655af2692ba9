/*
 * Checks ScriptableLocalization and LocalizationText. Each JSON string is one language, each line
 * starts with its index and an underscore, and the second language is the default. A text takes
 * the current language when it is enabled and when the language changes, while a disabled text
 * keeps its old value until it is enabled again.
 */
using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LocalizationTests : EngineTest
    {
        [Fact]
        public void LinesParsedPerLanguageAndTextRefillsOnChange()
        {
            // Starts from an event with no listeners, so only the texts made here respond to
            // changes.
            LanguageSettings.GetInstance().OnLanguageChanged.RemoveAllListeners();
            var loc = ScriptableObject.CreateInstance<ScriptableLocalization>();
            loc.AddLanguages(new[]
            {
                "{\"line\":[\"0_Дверь\",\"1_none\"]}",
                "{\"line\":[\"0_Door\",\"1_none\"]}",
                "{\"line\":[\"0_门\",\"1_none\"]}",
            });
            Assert.Equal(3, loc.allLanguage.Length);
            Assert.Same(loc.allLanguage[1], loc.defaultLanguage);
            Assert.Equal("Door", loc.GetText(0));
            Assert.Equal("", loc.GetText(1));

            Text enabled = LocalizedText("Enabled", loc);
            Text disabled = LocalizedText("Disabled", loc);
            Assert.Equal("Door", enabled.text);
            Assert.Equal("Door", disabled.text);

            disabled.gameObject.SetActive(false);
            // Only the enabled text is refilled, and the disabled one keeps the English line.
            LanguageSettings.GetInstance().SetLanguage(eLanguage.Russian);
            Assert.Equal("Дверь", enabled.text);
            Assert.Equal("Door", disabled.text);

            LanguageSettings.GetInstance().SetLanguage(eLanguage.Сhinese);
            Assert.Equal("门", enabled.text);
            disabled.gameObject.SetActive(true);
            Assert.Equal("门", disabled.text);
        }

        static Text LocalizedText(string name, ScriptableLocalization loc)
        {
            var go = Inactive(name);
            var text = go.AddComponent<Text>();
            var localized = go.AddComponent<LocalizationText>();
            localized.LocalizationObject = loc;
            go.SetActive(true);
            return text;
        }
    }
}
