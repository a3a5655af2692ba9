/*
 * Holds the scene-wide Instance that circles report to, and decides when all Circles are solved.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class PaperLockPuzzleController : MonoBehaviour
    {
        public static PaperLockPuzzleController Instance = null;

        public UnityEvent CirclesSolved;
        public UnityEvent HandlesSolved;
        public PaperLockCircle[] Circles;

        private bool m_canUseHandles = false;
        private bool m_canUseCircles = true;

        private void Awake()
        {
            Instance = this;
        }

        public bool CheckForCirclesSolved()
        {
            if (!m_canUseCircles) return false;
            int circlesSolvedCount = 0;
            // Counting stops at the first unsolved circle, so the count equals the length only
            // when every circle is solved. An empty array counts as solved.
            foreach (var circle in Circles)
            {
                if (!circle.CircleSolved)
                {
                    break;
                }
                else
                {
                    circlesSolvedCount++;
                }
            }

            bool allCirclesSolved = circlesSolvedCount == Circles.Length;
            if (allCirclesSolved && CirclesSolved != null)
            {
                CirclesSolved.Invoke();
                // After success the flags flip, so later calls return false at once and
                // CirclesSolved fires only once.
                m_canUseCircles = false;
                m_canUseHandles = true;
                Debug.Log("Can use handles");
                return true;
            }
            return false;
        }

    }
}
