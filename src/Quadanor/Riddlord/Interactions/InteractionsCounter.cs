/*
 * Counts Interact calls. On reaching TargetInteractionsCount it invokes OnComplete and destroys
 * this component; a target of zero or less completes on the first call.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class InteractionsCounter : MonoBehaviour
    {
        public UnityEvent OnComplete;
        [SerializeField]
        private int Interactions = 0;
        public int TargetInteractionsCount = 1;

        public void Interact()
        {
            Interactions++;
            if (Interactions >= TargetInteractionsCount)
            {
                if (OnComplete != null) OnComplete.Invoke();
                Destroy(this);
            }
        }
    }
}
