using Quadanor.Core;

namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// Switches the main menu's panels.
    /// </summary>
    public class PanelsController : Singleton<PanelsController>
    {
        public Panel[] Panels;

        /// <summary>
        /// Shows the panels of the given type; hideOthers hides all other panels.
        /// </summary>
        public void ShowPanel(PanelType type, bool hideOthers)
        {
            foreach (var panel in Panels)
            {
                if (panel.Type == type)
                {
                    panel.gameObject.SetActive(true);
                }
                else if (hideOthers)
                {
                    panel.gameObject.SetActive(false);
                }
            }
        }
    }
}
