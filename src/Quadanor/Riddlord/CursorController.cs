/*
 * Moves a custom UI cursor to the mouse position and blends its animator while a mouse button is
 * held. All input tracking and system-cursor visibility changes happen only when _isStandalone is
 * true, which Awake sets to false.
 */
using UnityEngine;

namespace Quadanor.Riddlord
{
    public class CursorController : MonoBehaviour
    {
        [SerializeField]
        private bool m_isAnyButtonPressed;

        /// <summary>
        /// The animator is touched only on an actual change; Blend is 1 while a button is pressed
        /// and 0 when released.
        /// </summary>
        public bool IsAnyButtonPressed
        {
            get
            {
                return m_isAnyButtonPressed;
            }
            set
            {
                if (m_isAnyButtonPressed != value)
                {
                    m_isAnyButtonPressed = value;
                    CursorAnimator.SetFloat("Blend", value ? 1 : 0);
                }
            }
        }

        public Animator CursorAnimator;
        public RectTransform CursorContainerTransform;
        public RectTransform ParentTransform;
        public UnityEngine.Camera Camera;

        public Vector2 ScreenPoint;
        public Vector2 LocalPoint;
 
        private bool _isStandalone;


        void Awake()
        {
            _isStandalone = false;
            // The camera is switched off so it renders nothing, but Update still passes it as the
            // reference camera for the screen-to-local conversion.
            Camera.enabled = false;
        }

        /// <summary>
        /// The system cursor is hidden while the app has focus, so only the custom one shows, and
        /// it reappears when focus is lost.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            if (_isStandalone)
            {
                Cursor.visible = !hasFocus;
            }
        }

        /// <summary>
        /// Pausing shows the system cursor and resuming hides it again.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (_isStandalone)
            {
                Cursor.visible = pause;
            }
        }

        void OnEnable()
        {
            if (_isStandalone)
            {
                Cursor.visible = false;
            }
        }

        void OnDisable()
        {
            if (_isStandalone)
            {
                Cursor.visible = true;
            }
        }

        void Update()
        {
            if (_isStandalone)
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
                    IsAnyButtonPressed = true;
                else
                    IsAnyButtonPressed = false;

                ScreenPoint = Input.mousePosition;

                // Maps the mouse's screen position into ParentTransform's local space, and the
                // result becomes the cursor container's anchored position.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentTransform, Input.mousePosition, Camera, out LocalPoint);
                CursorContainerTransform.anchoredPosition = LocalPoint;
            }
        }
    }
}
