/*
 * Keeps three child objects, paper, pattern and pins, switched on or off in step with serialized
 * flags, and holds the Illumination flag that HintPaperBehaviour reads. Each property setter
 * activates its object only when the value changes and the object is assigned. Awake first copies
 * the objects' actual active state into the flags. SetPatternState is virtual, so a subclass can
 * react to pattern changes.
 */
using Quadanor;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    public class HintPaperComponents : MonoBehaviour
    {
        public GameObject PaperGameObject;
        public GameObject PatternGameObject;
        public GameObject PinsGameObject;

        [SerializeField]
        private bool _isPaperActive;
        [SerializeField]
        private bool _isPatternActive;
        [SerializeField]
        private bool _isPinsActive;
        public bool Illumination;

        private Transform m_Transform;

        public bool IsPaperActive
        {
            get { return _isPaperActive; }
            set
            {
                if (value != _isPaperActive)
                {
                    // With no object assigned, the setter returns before storing, so the flag
                    // keeps its old value.
                    if (PaperGameObject == null) return;
                    PaperGameObject.SetActive(value);
                    _isPaperActive = value;
                }
            }
        }

        public bool IsPatternActive
        {
            get { return _isPatternActive; }
            set
            {
                if (value != _isPatternActive)
                {
                    if (PatternGameObject == null) return;
                    PatternGameObject.SetActive(value);
                    _isPatternActive = value;

                }
            }
        }

        public bool IsPinsActive
        {
            get { return _isPinsActive; }
            set
            {
                if (value != _isPinsActive)
                {
                    if (PinsGameObject == null) return;
                    PinsGameObject.SetActive(value);
                    _isPinsActive = value;

                }
            }
        }

        public Transform Transform
        {
            // The Transform is fetched on first use and cached.
            get { if (m_Transform == null) m_Transform = GetComponent<Transform>();
                return m_Transform; }
        }

        protected virtual void Awake()
        {
            // activeInHierarchy is false while any parent is inactive, so a child hidden only by
            // its parent is recorded, and set, as inactive.
            if (PatternGameObject != null)
                SetPatternState(PatternGameObject.activeInHierarchy);
            if (PaperGameObject != null)
                SetPaperState(PaperGameObject.activeInHierarchy);
            if (PinsGameObject != null)
                SetPinsState(PinsGameObject.activeInHierarchy);
        }

        public virtual void SetPatternState(bool state)
        {
            IsPatternActive = state;
        }

        public void SetPaperState(bool state)
        {
            IsPaperActive = state;
        }

        public void SetPinsState(bool state)
        {
            IsPinsActive = state;
        }
    }
}
