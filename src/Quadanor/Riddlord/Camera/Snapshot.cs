using UnityEngine;

namespace Quadanor.Riddlord.Camera
{
    /// <summary>
    /// A fixed camera pose: the camera takes this object's position and rotation when it is activated.
    /// </summary>
    public class Snapshot : MonoBehaviour
    {
    }
}
