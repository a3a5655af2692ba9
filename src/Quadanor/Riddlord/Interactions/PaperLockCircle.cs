/*
 * Checks one circle of the paper lock. After each snap of the sibling CardBoxCircularRotation, it
 * compares the transform's up direction with the direction saved before randomizing and reports to
 * PaperLockPuzzleController. The call that finds all circles solved also ends the drag and
 * disables the rotation component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class PaperLockCircle : MonoBehaviour
    {
        private Vector3 m_shiftOnXAxis = new Vector3(-90, 0, 0);

        private Vector3 m_correctRotation;
        private Vector3 m_currentRotation;
        private bool m_circleSolved;
        public bool CircleSolved { get { return m_circleSolved; } }

        private CardBoxCircularRotation m_rotationHandler;
        private bool m_ObjectSolved;

        private void Awake()
        {
            m_rotationHandler = GetComponent<CardBoxCircularRotation>();
        }

        private void Start()
        {
            m_rotationHandler.Turn += CheckForCorrectAngle;
        }

        public void OnObjectSavedReation()
        {
            m_ObjectSolved = true;
        }

        public void TryRandomizeIfNotSolved()
        {
            if (!m_ObjectSolved)
                RandomizeStartingAngle();
        }

        private void RandomizeStartingAngle()
        {
            m_correctRotation = transform.up;
            var randomAngle = Random.Range(50, 300);
            // Rounds to a multiple of 10: 127 becomes 120, 123 becomes 130, and 130 becomes 140,
            // so results run from 60 to 300.
            randomAngle = ((randomAngle % 10) > 5) ? randomAngle - (randomAngle % 10) : randomAngle + (10 - (randomAngle % 10));
            // Euler(-90, 0, angle) replaces the whole local rotation.
            Vector3 randomRotationEulerAngles = Vector3.forward * randomAngle + m_shiftOnXAxis;
            Quaternion newStartRotation = Quaternion.Euler(randomRotationEulerAngles);
            transform.localRotation = newStartRotation;
            m_currentRotation = transform.up;
        }

        private void CheckForCorrectAngle()
        {
            m_currentRotation = transform.up;
            // Unity's Vector3 equality is approximate, so small float error after snapping still
            // matches.
            if (m_correctRotation == m_currentRotation)
            {
                Debug.Log("Yes, developer - you are right!");
                m_circleSolved = true;
                m_ObjectSolved = true;
                if (PaperLockPuzzleController.Instance.CheckForCirclesSolved())
                {
                    PointerEventData eventData = null;
                    // OnEndDrag is called with null event data, which its code does not read.
                    m_rotationHandler.OnEndDrag(eventData);
                    m_rotationHandler.enabled = false;
                }
            }
            else
            {
                m_circleSolved = false;
                m_ObjectSolved = false;
                PaperLockPuzzleController.Instance.CheckForCirclesSolved();
            }
        }
    }

}
