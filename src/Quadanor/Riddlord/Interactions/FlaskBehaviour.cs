/*
 * Tracks a set of flask locks. Awake subscribes to each lock's OnChangedPosition. After any
 * change, if every non-null lock reports IsInCorrectPosition, Solved is set and OnSolved fires,
 * again on each later change while all stay correct. OnEnable samples FinalStateClip at one second
 * on FlaskObject when IsFlaskSolved is already satisfied.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions
{
    public class FlaskBehaviour : Singleton<FlaskBehaviour> 
    {
        public UnityEvent OnSolved;
        public bool Solved = false;        
        public List<FlaskLockBehaviour> Locks;
        public Condition IsFlaskSolved;
        public AnimationClip FinalStateClip;
        public GameObject FlaskObject;

        protected override void Awake()
        {
            foreach (var lockBehaviour in Locks)
            {
                lockBehaviour.OnChangedPosition.AddListener(OnFlashChangedPosition);
            }
            
        }

        void OnEnable()
        {
            if (IsFlaskSolved.satisfied)
            {
                FinalStateClip.SampleAnimation(FlaskObject, 1);
            }
        }

        void OnFlashChangedPosition()
        {
            foreach (var behaviour in Locks)
            {
                if (behaviour != null && behaviour.IsInCorrectPosition == false)
                    return;
            }

            if (OnSolved != null)
            {               
                Solved = true;
                OnSolved.Invoke();                
            }
        }
    }
}
