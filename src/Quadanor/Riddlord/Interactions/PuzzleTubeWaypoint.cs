using System.Collections.Generic;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// A point of the tube's path. Connections go both ways; dynamically connectable points are linked and unlinked
    /// by PuzzleTube as they move.
    /// </summary>
    public class PuzzleTubeWaypoint : MonoBehaviour
    {
        public enum PuzzleTubeWayPointType
        {
            Upper,
            Lower
        }

        public PuzzleTubeWayPointType Type;
        public bool DynamicallyConnectable;
        public List<PuzzleTubeWaypoint> Connections = new List<PuzzleTubeWaypoint>();

        public Transform Transform
        {
            get { return transform; }
        }

        public void AddConnection(PuzzleTubeWaypoint point)
        {
            if (!Connections.Contains(point)) Connections.Add(point);
            if (!point.Connections.Contains(this)) point.Connections.Add(this);
        }

        public void RemoveConnection(PuzzleTubeWaypoint point)
        {
            Connections.Remove(point);
            point.Connections.Remove(this);
        }
    }
}
