/*
 * Scrubs an animation clip by normalized time instead of playing it. Drag components call
 * SetAnimationTime with a value from 0 to 1, which samples the clip at that fraction of its length
 * on the Animation's GameObject. When the value is exactly 1 and FinishOnComplete is set, it
 * triggers TargetInteraction and can lock further sampling until Reset rewinds to the first frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions
{
    public class AnimationHandler : MonoBehaviour
    {
        public Animation Animation;
        public Interactable TargetInteraction;
        public AnimationClip Clip;
        public bool FinishOnComplete = true;
        public bool IsOnCompletableAnimation = true;
        public UnityEvent OnAnimationProgress;

        GameObject m_gameObject;
        GameObject GameObject
        {
            get
            {
                if (m_gameObject == null)
                {
                    m_gameObject = Animation.gameObject;
                }

                return m_gameObject;
            }
        }

        float m_animationLength;
        public bool m_isComplete;

        void Awake()
        {
            if (Animation == null)
            {
                Animation = GetComponent<Animation>();
            }

            if (Clip == null)
            {
                Clip = Animation.clip;
            }

            m_animationLength = Clip.length;
        }

        public virtual void SetAnimationTime(float normalizedTime)
        {
            if (m_isComplete == true)
            {
                return;
            }

            // With a 2-second clip, 0.25 samples at 0.5 seconds; inputs outside 0 to 1 are clamped
            // first.
            var t = Mathf.Lerp(0f, m_animationLength, Mathf.Clamp(normalizedTime, 0f, 1f));
            Clip.SampleAnimation(GameObject, t);

            if (OnAnimationProgress != null)
            {
                OnAnimationProgress.Invoke();
            }

            if (FinishOnComplete)
            {
                // The unclamped input is compared, so 1.2 samples the last frame but does not
                // count as completion.
                if (normalizedTime == 1f)
                {
                    if (TargetInteraction != null)
                    {
                        // With IsOnCompletableAnimation false the handler keeps accepting times
                        // and interacts again on every later value of 1.
                        m_isComplete = IsOnCompletableAnimation;
                        TargetInteraction.Interact();
                    }
                }
            }
        }

        public void Reset()
        {
            m_isComplete = false;

            if (GameObject != null)
            {
                Clip.SampleAnimation(GameObject, 0f);
            }
        }
    }
}
