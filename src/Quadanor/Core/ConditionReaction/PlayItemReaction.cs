/*
 * Hands the configured item and its scene object to the Inventory singleton's PlayItem when the
 * reaction fires; what playing does is decided there.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class PlayItemReaction : DelayedReaction
    {
        public Item item;
        public GameObject itemObject;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            Singleton<Riddlord.Inventory.Inventory>.Instance.PlayItem(item, itemObject);
        }
    }
}
