/*
 * Checks the PanelsController on the main menu object. One frame after activation it shows the
 * panel typed MainMenu and keeps the Options panel hidden, and before that frame the main panel is
 * still inactive.
 */
using Quadanor.Riddlord.MainMenu;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests : EngineTest
    {
        [Fact]
        public void MainMenuPanelIsShownOnStartAndTheOthersHidden()
        {
            var menu = Inactive("MainMenu");
            menu.AddComponent<MainMenuUI>();
            var controller = menu.AddComponent<PanelsController>();
            var main = Inactive("Main", menu.transform).AddComponent<Panel>();
            main.Type = PanelType.MainMenu;
            var options = new GameObject("Options").AddComponent<OptionsPanel>();
            options.transform.SetParent(menu.transform, false);
            options.Type = PanelType.Options;
            controller.Panels = new Panel[] { main, options };
            menu.SetActive(true);
            Assert.False(main.gameObject.activeSelf);

            Engine.Frame();

            Assert.True(main.gameObject.activeInHierarchy);
            Assert.False(options.gameObject.activeSelf);
        }
    }
}
