/*
 * Saves the game one second after firing by starting a waiting coroutine on the CoroutineHandler
 * singleton; it derives from Reaction, so it carries no delay of its own.
 */
using Quadanor.Core.Saver;
using System.Collections;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class SaveReaction : Reaction
    {
        protected override void SpecificInit()
        {

        }

        protected override void ImmediateReaction()
        {
            Singleton<CoroutineHandler>.Instance.StartCoroutine(PushWaiter());
        }

        IEnumerator PushWaiter()
        {
            yield return new WaitForSeconds(1);
            Saver.Saver.GetInstance().Save();
        }
    }
}
