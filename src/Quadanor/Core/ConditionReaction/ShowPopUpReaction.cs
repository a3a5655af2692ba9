/*
 * Shows a pop-up through the PopUpManager singleton, but not while the saver is loading. It fills
 * Title and Description from the localization assets and then picks a wrapping scheme from the
 * pop-up type and the current language.
 */
using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using Quadanor.Core.Texts;
using Quadanor.Riddlord.Managers;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class ShowPopUpReaction : DelayedReaction
    {
        public PopUpType Type;
        public int IDLanguageTitle;
        public ScriptableLocalization LanguageTitle;
        public string Title;
        public int IDLanguageDescription;
        public ScriptableLocalization LanguageDescription;
        public string Description;
        public Sprite Icon;
        public float Time;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            if (Saver.Saver.isLoading)
            {
                return;
            }

            // Both strings are reset on every call, so inspector-set text is replaced by empty
            // text when no localization asset is assigned.
            Title = Description = string.Empty;
            if (LanguageTitle)
            {
                Title = LanguageTitle.GetText(IDLanguageTitle);
            }

            if (LanguageDescription)
            {
                Description = LanguageDescription.GetText(IDLanguageDescription);
            }

            // Location info always wraps the description with the Asian wrapper at width 10,
            // whatever the language, and leaves the title unwrapped.
            if (Type == PopUpType.LocationInfo)
            {
                Singleton<PopUpManager>.Instance.Show(Type, Title, TextFormatter.VerticalWrapAsian(10, Description), Icon, Time);
            }
            else
            {
                // Chinese and Japanese wrap both strings at 10; every other language wraps only
                // the title, at 20, and passes the description as it is.
                if (LanguageSettings.GetInstance().GetLanguge() == eLanguage.Сhinese ||
                    LanguageSettings.GetInstance().GetLanguge() == eLanguage.Japanese)
                {
                    Singleton<PopUpManager>.Instance.Show(Type, TextFormatter.VerticalWrapAsian(10, Title), TextFormatter.VerticalWrapAsian(10, Description), Icon, Time);
                }
                else
                {
                    Singleton<PopUpManager>.Instance.Show(Type, TextFormatter.VerticalWrap(20, Title), Description, Icon, Time);
                }
            }
        }
    }
}
