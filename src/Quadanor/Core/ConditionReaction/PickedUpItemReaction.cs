/*
 * Adds the configured item to the Inventory singleton when the reaction fires, passing true as
 * AddItem's second argument; SpecificInit performs no setup.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class PickedUpItemReaction : DelayedReaction
    {
        public Item item;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            Singleton<Riddlord.Inventory.Inventory>.Instance.AddItem(item, true);
        }
    }
}
