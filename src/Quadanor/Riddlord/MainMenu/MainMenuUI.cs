/*
 * On Start, asks the PanelsController singleton to show the main-menu panel, passing true as the
 * second argument. It holds inspector references to four panels, and its three private handlers
 * only log a user name, a cancellation or a chosen language.
 */
using Quadanor;
using Quadanor.Core;
using Quadanor.Core.Localization;
using Quadanor.Core.User;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;

namespace Quadanor.Riddlord.MainMenu
{
    public class MainMenuUI : MonoBehaviour
    {
        public CreateUserPanel CreateUserPanel;
        public HelpPanel HelpPanel;
        public SelectLanguagePanel SelectLanguagePanel;
        public OptionsPanel OptionsPanel;

        private void Start()
        {
            Singleton<PanelsController>.Instance.ShowPanel(PanelType.MainMenu, true);
        }

        private void OnUserCreated(string userName)
        {
            Debug.Log("user name: " + userName);
        }

        private void OnUserCreationCancel()
        {
            Debug.Log("user creation canceled");
        }

        private void OnLanguageSelected(eLanguage language)
        {
            Debug.Log("selected language: " + language.ToString());
        }
    }
}
