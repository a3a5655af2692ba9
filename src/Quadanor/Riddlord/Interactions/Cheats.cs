/*
 * Raises a configurable UnityEvent only when ManualInit is set, either at once or after Delay
 * seconds when Delay is positive. Start does this once. Setting ApplyNow reruns Start on the next
 * Update and clears the flag, so the event can be replayed on demand.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

using Quadanor.Core;

using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions
{
    public class Cheats : Singleton<Cheats>
    {
        public float Delay;
        public UnityEvent Event;
        public bool ManualInit;
        public bool ApplyNow;

        public void Start()
        {
            if (ManualInit)
            {
                if (Delay > 0)
                {
                    StartCoroutine(InitializationCoroutine(Delay));
                }
                else
                {
                    Initialize();
                }
            }
        }

        void Update()
        {
            if (ApplyNow)
            {
                // Clearing the flag before rerunning keeps each request to a single run.
                ApplyNow = false;
                Start();
            }
        }

        public void Initialize()
        {
            if (Event != null)
            {
                Event.Invoke();
            }
        }

        IEnumerator InitializationCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);

            Initialize();
        }
    }
}
