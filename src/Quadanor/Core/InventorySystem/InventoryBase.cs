/*
 * A singleton holding the currently active item, with ItemBase as an empty asset base for items.
 */
using UnityEngine;

namespace Quadanor.Core.InventorySystem{
    public class InventoryBase : Singleton<InventoryBase>{

        public ItemBase activeItem;

		
	}

    public class ItemBase:ScriptableObject{
		
	}
}
