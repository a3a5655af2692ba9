using Quadanor.Core.InventorySystem;
using UnityEngine;

namespace Quadanor.Riddlord.Inventory.Items
{
    /// <summary>
    /// An item the player can carry; inventorySprite is the picture the inventory shows for it.
    /// </summary>
    public class Item : ItemBase
    {
        public Sprite inventorySprite;
    }
}
