/*
 * Keeps dynamic links between tube waypoints in line with their positions. At Start and after each
 * OnSnapComplete, dynamic upper points drop dynamic connections now out of reach and link to every
 * dynamic lower point within ConnectionEstablishmentRadius. GetClosestPoint finds the waypoint
 * nearest a position.
 */
using Quadanor.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class PuzzleTube : Singleton<PuzzleTube>
    {
        public Camera MainCamera;
        public List<PuzzleTubeWaypoint> WayPoints;
        public float ConnectionEstablishmentRadius = 0.0065f;


        void Start()
        {


            EstablishDynamicConnections();
        }

        public void OnSnapComplete()
        {
            EstablishDynamicConnections();
        }

        private void EstablishDynamicConnections()
        {
            var upperPoints = WayPoints.Where(x => x.DynamicallyConnectable && x.Type == PuzzleTubeWaypoint.PuzzleTubeWayPointType.Upper).ToList();
            var lowerPoints = WayPoints.Where(x => x.DynamicallyConnectable && x.Type == PuzzleTubeWaypoint.PuzzleTubeWayPointType.Lower).ToList();

            for (int i = 0; i < upperPoints.Count; i++)
            {
                var point = upperPoints[i];
                // j advances only when a connection is kept, so the loop depends on
                // RemoveConnection taking the entry out of Connections and shifting the next one
                // into slot j.
                for (int j = 0; j < point.Connections.Count;)
                {
                    var targetConnection = point.Connections[j];
                    // Only connections whose target is itself dynamic are removed; fixed links are
                    // left alone.
                    if (targetConnection.DynamicallyConnectable && Vector3.Distance(point.Transform.position, targetConnection.Transform.position) > ConnectionEstablishmentRadius)
                    {
                        point.RemoveConnection(targetConnection);
                    }
                    else
                    {
                        j++;
                    }
                }
            }

            foreach (PuzzleTubeWaypoint point in upperPoints)
            {
                foreach (PuzzleTubeWaypoint targetConnection in lowerPoints)
                {
                    float distance = Vector3.Distance(point.Transform.position, targetConnection.Transform.position);

                    // Removal uses > and linking uses <=, so a pair at exactly the radius is kept
                    // and linked.
                    if (distance <= ConnectionEstablishmentRadius)
                    {
                        point.AddConnection(targetConnection);
                    }
                }
            }
        }

        public PuzzleTubeWaypoint GetClosestPoint(Vector3 position)
        {
            float minDistance = float.MaxValue;
            float distance;

            PuzzleTubeWaypoint closestPoint = null;

            // This is a linear scan. Because of the strict <, ties keep the earlier waypoint, and
            // an empty list returns null.
            foreach (PuzzleTubeWaypoint item in WayPoints)
            {
                distance = Vector3.Distance(position, item.Transform.position);

                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestPoint = item;
                }
            }

            return closestPoint;
        }
    }
}
