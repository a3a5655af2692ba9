using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.InventorySystem;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Riddlord.Inventory
{
    /// <summary>
    /// Holds the items the player carries. Items are added on pickup, removed when lost, and played
    /// by putting them back into the scene.
    /// </summary>
    public class Inventory : InventoryBase
    {
        public List<Item> items = new List<Item>();

        /// <summary>
        /// An item is held once; with showPreview the picked item is also opened in the preview panel.
        /// </summary>
        public void AddItem(Item item, bool showPreview)
        {
            if (!items.Contains(item))
            {
                items.Add(item);
            }

            if (showPreview)
            {
                Singleton<InventoryUI>.Instance.SetPreviewItem(item);
            }
        }

        /// <summary>
        /// Removing the selected item also clears the selection.
        /// </summary>
        public void RemoveItem(Item item)
        {
            items.Remove(item);

            if (activeItem == item)
            {
                activeItem = null;
            }
        }

        /// <summary>
        /// Uses the item in the scene: it leaves the inventory and its scene object is shown.
        /// </summary>
        public void PlayItem(Item item, GameObject itemObject)
        {
            RemoveItem(item);
            itemObject.SetActive(true);
        }
    }
}
