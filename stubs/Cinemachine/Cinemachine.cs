// Stand-in for the Cinemachine package pieces the game's CinemachineTrack uses (shot, mixer, brain, virtual camera),
// written for this project. No camera is driven.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine
{
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public string Name => gameObject.name;
    }

    public class CinemachineBrain : MonoBehaviour { }
}

namespace Cinemachine.Timeline
{
    public sealed class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }

    public sealed class CinemachineMixer : PlayableBehaviour { }
}
