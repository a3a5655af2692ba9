/*
 * Walks a CameraOrbitController through several kinds of CameraReaction. A delayed reaction starts
 * the move only after its delay, reports the orbit center's name to ActiveObjectResolver
 * listeners, and blocks clicks on EventTriggerExtended targets until the camera stops. Later steps
 * raise the orbit center's vertical limit, apply radius multipliers, and move to a Snapshot's
 * pose. The Reaction helper builds each CameraReaction and lets the step adjust it before it is
 * wrapped in a collection and run.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Camera;
using Quadanor.Riddlord.EventSystems;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class CameraTests : EngineTest
    {
        [Fact]
        public void CameraReactionMovesCameraAndClicksWaitForIt()
        {
            var camera = new GameObject("Camera").AddComponent<CameraOrbitController>();
            var areas = new List<string>();
            new GameObject("Resolver").AddComponent<ActiveObjectResolver>().OnActiveObjectChanged.AddListener(areas.Add);
            var hall = new GameObject("Hall").AddComponent<CameraOrbitCenter>();
            hall.transform.position = new Vector3(0f, 0f, 10f);
            var shot = new GameObject("Shot").AddComponent<Snapshot>();
            shot.transform.position = new Vector3(3f, 4f, 5f);
            shot.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
            var door = new GameObject("Door").AddComponent<EventTriggerExtended>();
            int clicks = 0;
            door.AddListener(EventTriggerType.PointerClick, _ => clicks++);
            // The static drag flag is shared by all instances, so it is cleared here so the clicks
            // below do not depend on an earlier value.
            EventTriggerExtended.IsDragHappened = false;

            Collection(Reaction(hall, 0.5f, r => { })).React();
            // With a 0.5-second delay, the camera has not started after 0.45 seconds and no area
            // has been reported yet.
            Engine.RunFor(0.45f);
            Assert.False(camera.IsInTransition);
            Assert.Empty(areas);
            Assert.True(Engine.RunUntil(() => camera.IsInTransition));
            Assert.Equal(new[] { "Hall" }, areas);
            // A click during the move is not delivered to the listener.
            Click(door);
            Assert.Equal(0, clicks);
            Engine.RunFor(0.5f);
            // The camera starts at the origin and ends at z 5, which is 5 units in front of the
            // hall at z 10, so half a second in it lies somewhere between the two.
            Assert.InRange(camera.transform.position.z, 1f, 4f);
            Assert.True(Engine.RunUntil(() => !camera.IsInTransition));
            Assert.Equal(new Vector3(0f, 0f, 5f), camera.transform.position);
            Click(door);
            // Once the move ends, the same click gets through.
            Assert.Equal(1, clicks);

            var changer = new GameObject("Changer").AddComponent<ChangerAngelsForCameras>();
            changer.CameraOrbit = hall;
            changer.MinY = 30f;
            changer.ChangeAngelMinY();
            Engine.Frame();
            // ChangeAngelMinY copies MinY into the orbit center's YMin, and one frame later the
            // camera's pitch equals it.
            Assert.Equal(30f, hall.YMin);
            Assert.Equal(30f, camera.transform.eulerAngles.x, 3);

            Collection(Reaction(hall, 0f, r => { r.ActivateOrbitCenter = false; r.RadiusMultiplier = 2f; })).React();
            Engine.Frame();
            // From the 5-unit distance, a multiplier of 2 gives 10, and a following multiplier of
            // 1 keeps the distance at 10 rather than returning it to 5.
            Assert.Equal(10f, Vector3.Distance(camera.transform.position, hall.transform.position), 3);
            Collection(Reaction(hall, 0f, r => { r.ActivateOrbitCenter = false; r.RadiusMultiplier = 1f; })).React();
            Engine.Frame();
            Assert.Equal(10f, Vector3.Distance(camera.transform.position, hall.transform.position), 3);

            Collection(Reaction(hall, 0f, r => r.Snapshot = shot)).React();
            // The snapshot move finishes within three frames with the camera at the snapshot's
            // position and rotation. No new area is reported, so the list still holds only Hall.
            Engine.Run(3);
            Assert.False(camera.IsInTransition);
            Assert.Equal(shot.transform.position, camera.transform.position);
            Assert.Equal(shot.transform.rotation, camera.transform.rotation);
            Assert.Single(areas);
        }

        private static void Click(Component target)
        {
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        }

        private static CameraReaction Reaction(CameraOrbitCenter orbit, float delay, System.Action<CameraReaction> set)
        {
            // The caller's action runs after the orbit and delay are set, so it can override
            // either of them.
            var reaction = ScriptableObject.CreateInstance<CameraReaction>();
            reaction.CameraOrbit = orbit;
            reaction.delay = delay;
            set(reaction);
            return reaction;
        }
    }
}
