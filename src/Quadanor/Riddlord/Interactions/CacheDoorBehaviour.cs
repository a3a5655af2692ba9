/*
 * Turns horizontal pointer drags into rotation of one door around its local Y axis, clamped
 * between MinRotation and MaxRotation, and pushes the paired NearestDoor along so the two doors do
 * not pass each other. The slide sound starts once per drag, and only through the BaseEventData
 * overload of OnDrag. It stops when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class CacheDoorBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum DoorSide
        {
            Left,
            Right
        }
        public Transform Transform;
        public CacheDoorBehaviour NearestDoor;
        public float MinRotation;
        public float MaxRotation;
        public DoorSide Side;
        public float Speed = 1f;
        public UnityEvent PlaySoundSlide;
        public UnityEvent StopSoundSlide;
        private bool m_PlaySound;        

        void Awake()
        {
            // Overrides any inspector value with this object's own transform.
            Transform = transform;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }
        /// <summary>
        /// Entry point for event wiring that passes BaseEventData. The event must really be a
        /// PointerEventData, or the cast below throws InvalidCastException. The interface overload
        /// called by the EventSystem does not play the sound.
        /// </summary>
        public void OnDrag(BaseEventData eventData)
        {
            if(PlaySoundSlide != null)
            {
                // m_PlaySound limits the slide sound to one start per drag. OnEndDrag clears it
                // again.
                if (!m_PlaySound)
                {
                     m_PlaySound = true;
                     PlaySoundSlide.Invoke();
                }
            }
            OnDrag((PointerEventData)eventData);
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            // Dragging right lowers the angle. For example, y 90 with delta.x 10, Speed 1 and
            // deltaTime 0.02 gives 89.8, which is then clamped to the limits.
            SetRotation(new Vector3(Transform.localEulerAngles.x, Mathf.Clamp(Transform.localEulerAngles.y - (eventData.delta.x * Speed * Time.deltaTime), MinRotation, MaxRotation), Transform.localEulerAngles.z));

            switch (Side)
            {
                case DoorSide.Left:
                    {
                        // For a left door, if this door has turned below the paired door's angle,
                        // the paired door copies this door's full angles and is pushed ahead
                        // instead of overlapped. The right door mirrors this with a greater-than
                        // test.
                        if (Transform.localEulerAngles.y < NearestDoor.Transform.localEulerAngles.y)
                        {
                            NearestDoor.Transform.localEulerAngles = Transform.localEulerAngles;
                        }

                        break;
                    }
                case DoorSide.Right:
                    {
                        if (Transform.localEulerAngles.y > NearestDoor.Transform.localEulerAngles.y)
                        {
                            NearestDoor.Transform.localEulerAngles = Transform.localEulerAngles;
                        }

                        break;
                    }
            }
        }

        public void SetRotation(Vector3 localEulerAngles)
        {
            Transform.localEulerAngles = localEulerAngles;
        }
        public void EndDrag(BaseEventData eventData)
        {
            OnEndDrag((PointerEventData)eventData);
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            Debug.Log("End Drag");
            m_PlaySound = false;
            if (StopSoundSlide != null)
            {
                StopSoundSlide.Invoke();
            }
        }
    }
}
