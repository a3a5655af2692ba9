/*
 * Sets the configured item as the preview item on the InventoryUI singleton when the reaction
 * fires; SpecificInit performs no setup.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class PreviewReaction : DelayedReaction
    {
        public Item item;
        public int itemIndex;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            Singleton<InventoryUI>.Instance.SetPreviewItem(item);
        }
    }
}
