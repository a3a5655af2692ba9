/*
 * A Timeline track that holds CinemachineShot clips and binds to a CinemachineBrain. When the
 * graph builds its mixer, each clip is renamed after its resolved virtual camera, or
 * "CinemachineShot" when none resolves. It then returns a CinemachineMixer playable with one input
 * for each input slot the graph asks for.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    [Serializable]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackColor(0.53f, 0.0f, 0.08f)]
    public class CinemachineTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(
            PlayableGraph graph, GameObject go, int inputCount)
        {
            // Here we add all the clips' Vcam names to their display names for easier legibility in the timeline window
            var clips = GetClips();
            foreach (var c in clips)
            {
                var shot = c.asset as CinemachineShot;
                var vcam = shot.VirtualCamera.Resolve(graph.GetResolver());
                c.displayName = (vcam == null) ? "CinemachineShot" : vcam.Name;
            }
            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
