/*
 * Lets the player drag a numbered tile across the points of a hemisphere puzzle. During a drag,
 * OnDrag casts a ray from the pointer through the solver's camera and snaps the hit to the closest
 * point. It then asks the solver for a path from the tile's current point, and Update walks the
 * tile along that path one waypoint at a time, moving its claim on points as it goes. When the
 * drag ends the tile slides back onto the point it last claimed, and the solver checks the sums.
 * Once the solver reports success, the tile removes its collider and this component, which leaves
 * it fixed in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace Quadanor.Riddlord.Interactions
{
    public class HemisphereSumSnippet : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Amount this tile adds to the sum of each line whose points include the tile's current
        /// point.
        /// </summary>
        public int Value;

        /// <summary>
        /// Movement rate in world units per second. A frame moves at most Time.deltaTime * Speed,
        /// e.g. 0.02 units at Speed 1 and 50 frames per second.
        /// </summary>
        public float Speed = 1;

        /// <summary>
        /// Point this tile occupies. Its Snippet field points back here, and the solver's path
        /// search and line sums both read that link.
        /// </summary>
        public HemispherePoint CurrentPoint;
        /// <summary>
        /// Last point picked under the pointer; the path is rebuilt only when this changes.
        /// </summary>
        public HemispherePoint TargetPoint;

        /// <summary>
        /// Waypoints in reverse order: the first entry is the target and the last is the start
        /// point, so Update always heads for the final entry and pops it on arrival.
        /// </summary>
        public List<Transform> CurrentPath;

        public LayerMask RaycastMask;

        /// <summary>
        /// Scratch holder for the point closest to the current waypoint, compared with CurrentPoint
        /// each frame.
        /// </summary>
        private HemispherePoint newCurrentPoint;

        public bool Drag;

        private Transform m_transform;

        public UnityEvent SnippetPlaySound;
        private void Awake()
        {
            m_transform = GetComponent<Transform>();
        }

        private void Start()
        {
            // Claims the nearest point at startup, so the tile both settles there and blocks that
            // point for other tiles' paths.
            CurrentPoint = HemisphereSumSolver.Instance.GetClosestPoint(m_transform.position);
            CurrentPoint.Snippet = this;
        }
        void OnEnable()
        {
            HemisphereSumSolver.Instance.OnSolved.AddListener(OnSolved);
        }
        void OnDisable()
        {
            HemisphereSumSolver.Instance.OnSolved.RemoveListener(OnSolved);
        }

        // Invoked from the method HemisphereSumSolver.Solve, called through its UnityEvent OnSolved
        private void OnSolved()
        {
            HemisphereSumSolver.Instance.OnSolved.RemoveListener(OnSolved);
            // Removes the collider and then this component, so the tile stays where it is and
            // Update no longer moves it.
            Object.Destroy(GetComponent<BoxCollider>());
            Object.Destroy(this);
        }

        private void Update()
        {
            // Path-following runs only while dragging and while waypoints remain; otherwise the
            // else branch pulls the tile back onto CurrentPoint.
            if (Drag && CurrentPath.Count > 0)
            {
                // Editor debug lines from CurrentPoint through each waypoint in list order.
                for (int i = 0; i < CurrentPath.Count; i++)
                {
                    if (i == 0)
                    {
                        Debug.DrawLine(CurrentPoint.Transform.position, CurrentPath[i].position, Color.cyan);
                        continue;
                    }

                    Debug.DrawLine(CurrentPath[i - 1].position, CurrentPath[i].position, Color.cyan);
                }

                // Ownership moves to the point nearest the next waypoint only if that point is
                // free, so two tiles never claim one point; if it is taken, the tile keeps its old
                // claim.
                newCurrentPoint = HemisphereSumSolver.Instance.GetClosestPoint(CurrentPath[CurrentPath.Count - 1].position);
                if (newCurrentPoint.Snippet == null && CurrentPoint != newCurrentPoint)
                {
                    CurrentPoint.Snippet = null;
                    CurrentPoint = newCurrentPoint;
                    CurrentPoint.Snippet = this;
                }


                // The step is capped at the remaining distance: with 0.005 units left and a step
                // of 0.02, the tile moves 0.005 and lands exactly on the waypoint.
                m_transform.Translate((CurrentPath[CurrentPath.Count - 1].position - m_transform.position).normalized * Mathf.Clamp(Time.deltaTime * Speed, 0, Vector3.Distance(m_transform.position, CurrentPath[CurrentPath.Count - 1].position)), Space.World);

                // The step stops on the waypoint, so a fast tile never overshoots it. A waypoint
                // counts as reached within 0.01 units, after which it is popped and the
                // next-to-last becomes the new goal.
                if (Vector3.Distance(m_transform.position, CurrentPath[CurrentPath.Count - 1].position) < 0.01f)
                    CurrentPath.RemoveAt(CurrentPath.Count - 1);
            }
            else
            {
                // Not dragging, or no waypoints left: glide back to the claimed point, stopping
                // once within 0.01 units.
                if (Vector3.Distance(m_transform.position, CurrentPoint.Transform.position) > 0.01f)
                {
                    m_transform.Translate((CurrentPoint.Transform.position - m_transform.position).normalized * Mathf.Clamp(Time.deltaTime * Speed, 0, Vector3.Distance(m_transform.position, CurrentPoint.Transform.position)), Space.World);
                }
            }

        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Drag = true;

            if (SnippetPlaySound != null)
                SnippetPlaySound.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            Ray ray = HemisphereSumSolver.Instance.Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The raycast only hits layers in RaycastMask; a miss leaves the current target and
            // path unchanged.
            if (Physics.Raycast(ray, out hit, float.MaxValue, RaycastMask))
            {
                HemispherePoint newTarget = HemisphereSumSolver.Instance.GetClosestPoint(hit.point);
                if (TargetPoint != newTarget)
                {
                    TargetPoint = newTarget;

                    CurrentPath = new List<Transform>();
                    // GetPath leaves out the start point, so it is appended last. If the target is
                    // occupied or unreachable, the path holds only the start point and the tile
                    // just returns there.
                    CurrentPath = HemisphereSumSolver.Instance.GetPath(CurrentPoint, TargetPoint);
                    CurrentPath.Add(CurrentPoint.Transform);
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Clearing Drag hands the tile to Update's return-to-point branch. CheckPuzzle runs
            // after every drop, whether or not the tile moved.
            Drag = false;

            HemisphereSumSolver.Instance.CheckPuzzle();
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            if (CurrentPath != null)
            {
                for (int i = 0; i < CurrentPath.Count; i++)
                {
                    Gizmos.DrawSphere(CurrentPath[i].position, 5);
                }
            }
        }
    }
}
