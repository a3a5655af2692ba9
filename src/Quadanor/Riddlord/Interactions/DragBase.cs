/*
 * Shared state for drag-driven animation scrubbing. Subclasses update AnimationTime while dragging
 * and call OnDragBegun, OnDraged and OnDragEnded. Update continues the motion with inertia after
 * release and fires the sound events. Start fills a missing AnimationHandler from this GameObject
 * and a missing MainCamera by name, CameraMain or CameraUI per UseCamera. Subclasses that declare
 * their own Start must call this one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public enum CameraType
    {
        Scene,
        UI
    }

    public class DragBase : MonoBehaviour
    {        
        public CameraType UseCamera;
        public float VelocityScale = 1f;
        public float InertiaDirection = 1f;
        public float AnimationSpeed = 1f;
        public float SmoothTime = 0.3F;

        public Camera MainCamera;

        /// <summary>
        /// Normalized 0..1 position that is fed to the AnimationHandler.
        /// </summary>
        public float AnimationTime;
        public float AnimationTimePrevious;
        public float InertiaVelocity;
        public bool EnableInertia;
        public bool ApplyInertia;

		public AnimationHandler AnimationHandler;

        public float SoundFrom, SoundTo;
        public UnityEvent OnPlaySound;
        public UnityEvent OnStopSound;
        public bool isPlayed;
        public bool drag;

        protected void Start()
        {
            if(this.AnimationHandler == null)
                this.AnimationHandler = GetComponent<AnimationHandler>();

            if (MainCamera == null)
            {
                switch (UseCamera)
                {
                    case CameraType.Scene:
                        MainCamera = GameObject.Find("CameraMain").GetComponent<Camera>();
                        break;
                    case CameraType.UI:
                        MainCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
                        break;
                }
            }
        }

        protected void OnDragBegun()
        {
            // Grabbing again stops any inertia still running from the previous release.
            if(EnableInertia)
                ApplyInertia = false;          
        }

        protected void OnDraged()
        {
			// Sound reads this flag on the next Update, which then clears it, so a pointer held
			// still lets the motion sound stop.
			drag = true;

           
        }


        protected void OnDragEnded()
        { 
			if(EnableInertia)
            {
                ApplyInertia = true;
                // With the last step going from 0.40 to 0.43 and VelocityScale 10, the velocity is
                // 0.3.
                InertiaVelocity = (AnimationTime - AnimationTimePrevious) * VelocityScale;
            }
       }

		void Update()
		{
            if (ApplyInertia)
            {
                // SmoothDamp heads to 1 for positive velocity and to 0 otherwise, caps speed at
                // the current velocity and updates it by ref. ApplyInertia stays set until the
                // next OnDragBegun, so the value settles at that end.
                AnimationTime = Mathf.Clamp(Mathf.SmoothDamp(AnimationTime, InertiaVelocity > 0f ? 1f : 0f, ref InertiaVelocity, SmoothTime, Mathf.Abs(InertiaVelocity), Time.deltaTime), 0f, 1f);
                if (this.AnimationHandler != null)
                    this.AnimationHandler.SetAnimationTime(AnimationTime);
            }

            // Sound runs before the flag is cleared, so it sees this frame's drag.
            Sound();            
            // The flag is cleared only while the handler is unfinished and AnimationTime is above
            // 0.1; otherwise drag stays true.
            if(this.AnimationHandler!=null)
                if ((this.AnimationHandler.m_isComplete != true && AnimationTime > 0.1) && (drag == true || Mathf.Abs(InertiaVelocity) > 0.01f ))
                {                
                    drag = false;

                }

        }

        private void Sound()
        {
            // With SoundFrom above 0.1, sound follows a window of AnimationTime; otherwise it
            // follows the motion.
            if (SoundFrom > 0.1f)
            {
                // With SoundFrom 0.2 and SoundTo 0.6, reaching 0.3 plays once, passing 0.6 stops
                // and rearms, and dropping below 0.2 does neither.
                if (AnimationTime > SoundFrom && AnimationTime < SoundTo)
                {
                    if (isPlayed == false)
                    {
                        OnPlaySound.Invoke();
                        isPlayed = true;
                    }
                }
                else if (AnimationTime > SoundTo && isPlayed)
                {
                    isPlayed = false;
                    OnStopSound.Invoke();
                }
            }
            else
            {
                // In motion mode, while the handler is unfinished and past 0.1, OnPlaySound fires
                // every frame during drag or inertia above 0.01, and OnStopSound fires every other
                // frame.
                if (this.AnimationHandler != null)
                    if (this.AnimationHandler.m_isComplete != true && AnimationTime > 0.1)
                    {
                        if (drag == true || Mathf.Abs(InertiaVelocity) > 0.01f)
                        {
                            if (OnPlaySound != null)
                                OnPlaySound.Invoke();
                        }
                        else
                        {
                            if (OnStopSound != null)
                                OnStopSound.Invoke();
                        }
                    }
            }
        }
    }
}
