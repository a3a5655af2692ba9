/*
 * Base for reaction assets: Init runs the SpecificInit hook, which is empty unless overridden, and
 * React runs the abstract ImmediateReaction.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction{
    public abstract class Reaction:ScriptableObject {
        
        public void Init() {

            SpecificInit();
        }

        protected virtual void SpecificInit() {

        }

        public void React(MonoBehaviour monoBehaviour)
        {
            ImmediateReaction();

        }


		protected abstract void ImmediateReaction();
	}
}
