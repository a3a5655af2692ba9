/*
 * Sets the assigned HintActivator component's enabled state to EnabledState when the reaction
 * fires; if none is assigned, it logs an error and changes nothing.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class HintActivatorReaction : DelayedReaction
    {
        public HintActivator HintActivator;
        public bool EnabledState;

        protected override void ImmediateReaction()
        {
            if (HintActivator != null)
            {
                HintActivator.enabled = EnabledState;
            }
            else
            {
                Debug.LogError("HintActivator is null");
            }
        }
    }
}
