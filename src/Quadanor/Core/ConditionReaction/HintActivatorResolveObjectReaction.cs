/*
 * Sets the assigned HintActivatorResolveObject component's enabled state to EnabledState when the
 * reaction fires; the field must be assigned.
 */
using UnityEngine;
using Quadanor.Riddlord.Inventory;
using Quadanor.Core;

namespace Quadanor.Core.ConditionReaction {

    public class HintActivatorResolveObjectReaction : DelayedReaction
    {
        public HintActivatorResolveObject HintActivator;
        public bool EnabledState;

        protected override void ImmediateReaction()
        {
            HintActivator.enabled = EnabledState;
        }
    }
}
