/*
 * Runs an ordered list of Reaction assets. Start initialises each one. React fires them either all
 * at once or, through the coroutine overload, one at a time with pauses between. A DelayedReaction
 * is called through its own type and, when UseCoroutineHandler is set, receives
 * CoroutineHandler.Instance instead of this component.
 */
using System.Collections;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction{

    public class ReactionCollection:MonoBehaviour {

        [SerializeField]
        public Reaction[] reactions = new Reaction[0];

        private void Start()
        {
            for (int i = 0; i < reactions.Length; i++)
            {
                DelayedReaction delayedReaction = reactions[i] as DelayedReaction;
                if (delayedReaction)
                    delayedReaction.Init();
                else
                    reactions[i].Init();
            }
        }


        /// <summary>
        /// Fires every reaction within one call, with no waits between them.
        /// </summary>
        public void React()
        {
            for (int i = 0; i < reactions.Length; i++)
            {
                DelayedReaction delayedReaction = reactions[i] as DelayedReaction;
                if (delayedReaction)
                {
                    if (delayedReaction.UseCoroutineHandler)
                        delayedReaction.React(CoroutineHandler.Instance);
                    else
                        delayedReaction.React(this);

                    
                }
                else
                    reactions[i].React(this);
            }
        }

        /// <summary>
        /// This is an iterator, so it runs only when started with StartCoroutine. If A is a
        /// DelayedReaction with delay 2 and plain B follows it, A fires, 2 seconds pass, B fires,
        /// and then it waits for the end of the frame.
        /// </summary>
        public IEnumerator React(float delay = 0f)
        {
            for (int i = 0; i < reactions.Length; i++)
            {
                DelayedReaction delayedReaction = reactions[i] as DelayedReaction;
                if (delayedReaction)
                {
                    if (delayedReaction.UseCoroutineHandler)
                    {
                        delayedReaction.React(CoroutineHandler.Instance);
                        yield return new WaitForSeconds(delayedReaction.delay);
                    }
                    else
                    {
                        delayedReaction.React(this);
                        yield return new WaitForSeconds(delayedReaction.delay);
                    }
                }
                else
                {
                    reactions[i].React(this);
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
