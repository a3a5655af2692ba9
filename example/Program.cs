// The host's part (what the engine does for a player): builds the first scene and the main menu scene as scene
// files would, creates or selects the user named on the command line, runs the player loop for a while and exits.
// Usage: dotnet run --project example -- [user] [seconds]   (data in $EXAMPLE_DATA, else ./example-data)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Quadanor.Core.App;
using Quadanor.Core.User;
using Quadanor.Riddlord.MainMenu;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.UI;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Application.persistentDataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("EXAMPLE_DATA") ?? "example-data");
            string user = args.Length > 0 ? args[0] : "Player";
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 3f;
            Console.WriteLine("Main menu panel shown: " + Run(user, seconds));
            return 0;
        }

        /// <summary>
        /// Registers the scenes, selects the user, loads the first scene and runs the player loop for the given
        /// seconds; returns whether the main menu panel is shown.
        /// </summary>
        public static bool Run(string userName, float seconds)
        {
            SceneManager.RegisterScene("Boot", BuildBoot);
            SceneManager.RegisterScene("MainMenu", BuildMainMenu);

            var user = ProfilesManager.GetUsersList().FirstOrDefault(u => u.UserName == userName) ?? ProfilesManager.CreateUser(userName);
            ProfilesManager.SetCurrentUser(user);
            Console.WriteLine("Current user: " + user.UserName + " (" + user.UserID + ")");

            SceneManager.LoadScene("Boot");
            Engine.RunFor(seconds);

            Console.WriteLine("Active scene after " + seconds + " s: " + SceneManager.GetActiveScene().name);
            var panels = PanelsController.Instance;
            return panels != null && panels.Panels.Any(p => p.Type == PanelType.MainMenu && p.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// The first scene: the start, the transition manager with its loading screen, and the event system.
        /// </summary>
        private static void BuildBoot(Scene scene)
        {
            var boot = new GameObject("[Boot]");
            boot.SetActive(false);
            boot.AddComponent<TransitionManager>();
            boot.AddComponent<AppStart>();
            Child("EventSystem", boot).AddComponent<EventSystem>();

            var fxRoot = Child("LoadingFX", boot);
            var fx = fxRoot.AddComponent<LoadingFX>();
            fx.FXCG = fxRoot.AddComponent<CanvasGroup>();
            fx.FXCG.alpha = 0f;
            fx.FXGO = Child("Screen", fxRoot);
            fx.FXGO.SetActive(false);
            fx.Scene1_Loadscreen = Child("Scene1", fx.FXGO);
            fx.Scene2_Loadscreen = Child("Scene2", fx.FXGO);
            fx.Scene3_Loadscreen = Child("Scene3", fx.FXGO);

            boot.SetActive(true);
        }

        /// <summary>
        /// The main menu: its UI and the panels controller with one panel of each type, all hidden at first.
        /// </summary>
        private static void BuildMainMenu(Scene scene)
        {
            var menu = new GameObject("MainMenu");
            menu.SetActive(false);
            var ui = menu.AddComponent<MainMenuUI>();
            var panels = menu.AddComponent<PanelsController>();
            ui.CreateUserPanel = AddPanel<CreateUserPanel>(menu, PanelType.CreateUser);
            ui.HelpPanel = AddPanel<HelpPanel>(menu, PanelType.Help);
            ui.SelectLanguagePanel = AddPanel<SelectLanguagePanel>(menu, PanelType.SelectLanguage);
            ui.OptionsPanel = AddPanel<OptionsPanel>(menu, PanelType.Options);
            panels.Panels = new[] { AddPanel<Panel>(menu, PanelType.MainMenu), ui.CreateUserPanel, ui.HelpPanel, ui.SelectLanguagePanel, ui.OptionsPanel };
            menu.SetActive(true);
        }

        private static T AddPanel<T>(GameObject menu, PanelType type) where T : Panel
        {
            var go = Child(type + "Panel", menu);
            go.SetActive(false);
            var panel = go.AddComponent<T>();
            panel.Type = type;
            return panel;
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
