/*
 * Removes the configured item from the Inventory singleton when the reaction fires, passing the
 * item through unchanged; SpecificInit performs no setup.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class LostItemReaction : DelayedReaction
    {
        public Item item;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            Singleton<Riddlord.Inventory.Inventory>.Instance.RemoveItem(item);
        }
    }
}
