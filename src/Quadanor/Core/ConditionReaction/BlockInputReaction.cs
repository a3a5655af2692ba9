/*
 * Forwards Duration and the Block flag to the InventoryUI singleton's BlockInput when the reaction
 * fires; SpecificInit performs no setup.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class BlockInputReaction : DelayedReaction
    {
        public float Duration;
        public bool Block = true;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            Singleton<InventoryUI>.Instance.BlockInput(Duration, Block);
        }
    }
}
