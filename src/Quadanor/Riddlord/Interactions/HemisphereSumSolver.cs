/*
 * Holds the graph of puzzle points, finds paths for dragged tiles and decides when the puzzle is
 * solved. Awake names each point after its Transform and builds three fixed lines of four points
 * from those names, with Point012, Point018 and Point033 each shared by two lines. Tiles call
 * GetClosestPoint and GetPath while dragging and CheckPuzzle when dropped. CheckPuzzle calls Solve
 * once every line sums to 20. The path search writes ParentInTree on points, so each search starts
 * by clearing it.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class HemisphereSumSolver : Singleton<HemisphereSumSolver>
    {
        // Invoked from the method HemisphereSumSolver.Solve
        public UnityEvent OnSolved;

        /// <summary>
        /// Set by Solve; nothing here clears it again.
        /// </summary>
        public bool IsSolved;

        public List<HemisphereSumSnippet> Snippets;
        public List<HemispherePoint> Points;
        public Camera Camera;

        public List<HemisphereSumLine> SumLines;


        protected override void Awake()
        {
            // Looks up the scene object named CameraUI; tiles use this camera to turn the mouse
            // position into a ray.
            Camera = GameObject.Find("CameraUI").GetComponent<Camera>();

            foreach (var item in Points)
            {
                // Names must be set before the lines are built, because the lookups below match on
                // Name.
                item.Name = item.Transform.name;
            }

            for (int i = 0; i < 3; i++)
            {
                HemisphereSumLine line = new HemisphereSumLine();
                line.Points = new List<HemispherePoint>();
                switch (i)
                {
                    case 0:
                        // First throws if no point carries the name, so every name listed here
                        // must exist in Points.
                        line.Points.Add(Points.First(x => x.Name == "Point033"));
                        line.Points.Add(Points.First(x => x.Name == "Point003"));
                        line.Points.Add(Points.First(x => x.Name == "Point004"));
                        line.Points.Add(Points.First(x => x.Name == "Point012"));
                        break;
                    case 1:
                        line.Points.Add(Points.First(x => x.Name == "Point012"));
                        line.Points.Add(Points.First(x => x.Name == "Point006"));
                        line.Points.Add(Points.First(x => x.Name == "Point007"));
                        line.Points.Add(Points.First(x => x.Name == "Point018"));
                        break;
                    case 2:
                        line.Points.Add(Points.First(x => x.Name == "Point018"));
                        line.Points.Add(Points.First(x => x.Name == "Point009"));
                        line.Points.Add(Points.First(x => x.Name == "Point010"));
                        line.Points.Add(Points.First(x => x.Name == "Point033"));
                        break;
                    default:
                        break;
                }


                SumLines.Add(line);
            }



        }

        /// <summary>
        /// Linear scan by straight-line distance. The strict comparison keeps the earlier point on
        /// a tie, and an empty Points list returns null.
        /// </summary>
        public HemispherePoint GetClosestPoint(Vector3 position)
        {
            float closestDistance = float.MaxValue;
            HemispherePoint point = null;

            float distance = 0;
            foreach (HemispherePoint p in Points)
            {
                distance = Vector3.Distance(position, p.Transform.position);

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    point = p;

                }
            }

            return point;
        }

        private void OnDrawGizmos()
        {
            foreach (HemispherePoint p in Points)
            {
                if (p.Snippet == null)
                    Gizmos.color = Color.green;
                else
                    Gizmos.color = Color.red;
                Gizmos.DrawSphere(p.Transform.position, .05f);
            }
        }

        public void UnvisitAllPoint()
        {
            foreach (HemispherePoint p in Points)
                p.ParentInTree = null;
        }

        /// <summary>
        /// Breadth-first search over Links, so the path has the fewest hops. Points holding a tile
        /// are never entered, which makes an occupied target unreachable, and with no route the
        /// result is an empty list. The returned list runs from the target back toward the source
        /// and leaves out the source itself.
        /// </summary>
        public List<Transform> GetPath(HemispherePoint source, HemispherePoint target)
        {
            UnvisitAllPoint();

            Queue<HemispherePoint> nodesToVisit = new Queue<HemispherePoint>();
            List<Transform> path = new List<Transform>();

            nodesToVisit.Enqueue(source);
            while (nodesToVisit.Count > 0)
            {
                HemispherePoint nextNode = nodesToVisit.Dequeue();

                if (nextNode == target)
                {
                    TracePath(nextNode, ref path);
                    return path;
                }
                foreach (Transform link in nextNode.Links)
                {
                    // Links hold Transforms, so each one is matched back to its point; every link
                    // must belong to a point in Points.
                    HemispherePoint linkedPoint = HemisphereSumSolver.Instance.Points.FirstOrDefault(x => x.Transform == link);

                    // A non-null ParentInTree marks a point as already queued in this search.
                    if (linkedPoint.ParentInTree == null && linkedPoint.Snippet == null)
                    {
                        linkedPoint.ParentInTree = nextNode;
                        nodesToVisit.Enqueue(linkedPoint);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Walks parent links from the target, adding each point until it reaches one with no
        /// parent; that stopping point is the search start and is not added.
        /// </summary>
        private void TracePath(HemispherePoint point, ref List<Transform> path)
        {
            if (point.ParentInTree != null)
            {
                path.Add(point.Transform);
                TracePath(point.ParentInTree, ref path);
            }
        }

        /// <summary>
        /// Each line adds the Value of every tile on its four points, with empty points counting
        /// zero. For example, tiles worth 3, 9, 2 and 6 give 20. The first line that does not total
        /// 20 ends the check.
        /// </summary>
        public void CheckPuzzle()
        {
            int sum;
            foreach (var line in SumLines)
            {
                sum = 0;
                foreach (var point in line.Points)
                {
                    if (point.Snippet != null)
                        sum += point.Snippet.Value;
                }

                if (sum != 20)
                    return;
            }

            Solve();
        } 

        public void Solve()
        {
            IsSolved = true;

            // The solver component is destroyed only when OnSolved exists, and only after
            // listeners such as the tiles have run.
            if (OnSolved != null)
            {
                OnSolved.Invoke();
                Object.Destroy(this);
            }
        }
    }

    /// <summary>
    /// One node of the puzzle graph.
    /// </summary>
    [System.Serializable]
    public class HemispherePoint
    {
        public string Name;
        public Transform Transform;
        /// <summary>
        /// Transforms of neighbouring points, resolved back to points by GetPath.
        /// </summary>
        public List<Transform> Links;
        /// <summary>
        /// Tile standing on this point, or null when the point is free.
        /// </summary>
        public HemisphereSumSnippet Snippet;
        /// <summary>
        /// Breadth-first parent used to trace a path; meaningful only right after GetPath.
        /// </summary>
        public HemispherePoint ParentInTree;
    }
    [System.Serializable]
    public class HemisphereSumLine
    {
        /// <summary>
        /// Points whose tile values CheckPuzzle adds up.
        /// </summary>
        public List<HemispherePoint> Points;
    }
}
