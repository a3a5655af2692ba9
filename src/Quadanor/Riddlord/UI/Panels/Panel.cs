using UnityEngine;

namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// A panel of the main menu, shown and hidden by the PanelsController through its game object.
    /// </summary>
    public class Panel : MonoBehaviour
    {
        public PanelType Type;
    }
}
