/*
 * Builds a PuzzleTube from five waypoints on the x axis. It checks which pairs are linked on
 * enable, how OnSnapComplete relinks them after points move, and which point GetClosestPoint
 * picks.
 */
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;
using static Quadanor.Riddlord.Interactions.PuzzleTubeWaypoint.PuzzleTubeWayPointType;

namespace Game.Tests
{
    public class PuzzleTubeTests : EngineTest
    {
        [Fact]
        public void NearDynamicPointsConnectAndFarOnesDisconnect()
        {
            var tube = Inactive("Tube").AddComponent<PuzzleTube>();
            PuzzleTubeWaypoint upper = Point(Upper, 0f, true), near = Point(Lower, 0.005f, true),
                far = Point(Lower, 0.1f, true), fixedPoint = Point(Lower, 0.5f, false), otherUpper = Point(Upper, 0.004f, true);
            upper.AddConnection(fixedPoint);
            tube.WayPoints = new() { upper, near, far, fixedPoint, otherUpper };
            tube.gameObject.SetActive(true);
            Engine.Frame();

            // The hand-made link to fixedPoint stays first and dynamic links are appended. near,
            // 0.005 away, joins; far, 0.1 away, does not; otherUpper, 0.004 away but also Upper,
            // is not linked to upper.
            Assert.Equal(new[] { fixedPoint, near }, upper.Connections);
            Assert.Equal(new[] { upper, otherUpper }, near.Connections);
            Assert.Empty(far.Connections);

            near.transform.position = new Vector3(1f, 0, 0);
            far.transform.position = new Vector3(0.003f, 0, 0);
            tube.OnSnapComplete();
            // After the moves, far at 0.003 takes the place of near at 1, and the hand-made link
            // survives the relink.
            Assert.Equal(new[] { fixedPoint, far }, upper.Connections);
            Assert.Empty(near.Connections);
            Assert.Equal(new[] { upper, otherUpper }, far.Connections);

            Assert.Equal(near, tube.GetClosestPoint(new Vector3(0.9f, 0, 0)));
            // From 0.4, fixedPoint is 0.1 away while the points near the origin are about 0.4
            // away.
            Assert.Equal(fixedPoint, tube.GetClosestPoint(new Vector3(0.4f, 0, 0)));
        }

        static PuzzleTubeWaypoint Point(PuzzleTubeWaypoint.PuzzleTubeWayPointType type, float x, bool dynamic)
        {
            var point = new GameObject(type + "Point").AddComponent<PuzzleTubeWaypoint>();
            point.transform.position = new Vector3(x, 0, 0);
            point.Type = type;
            point.DynamicallyConnectable = dynamic;
            return point;
        }
    }
}
