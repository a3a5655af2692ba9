using UnityEngine;

namespace Quadanor.Riddlord.Managers
{
    /// <summary>
    /// Marks an object with an extended event trigger as one that takes scroll focus.
    /// </summary>
    public class ScrollFocusEventReceiver : MonoBehaviour
    {
    }
}
