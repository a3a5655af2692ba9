/*
 * Checks that inventory reactions act on the Inventory and InventoryUI created here. Picking up
 * adds an item and shows its preview sprite, and previewing another item swaps the sprite. Playing
 * an item removes it and shows its scene object, while losing one clears both the item and the
 * active item. Timed reactions ease the preview transform back and block input for a set duration.
 * The test ends by switching the hand option and checking that InventoryLayout mirrors the panel's
 * anchors and horizontal position.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InventoryTests : EngineTest
    {
        [Fact]
        public void ReactionsChangeItemsPreviewInputAndHand()
        {
            var inventory = new GameObject("Inventory").AddComponent<Inventory>();
            var ui = Inactive("InventoryUI").AddComponent<InventoryUI>();
            ui.InputBlocker = Inactive("Blocker");
            ui.PreviewPanel = Inactive("Preview");
            ui.PreviewImage = new GameObject("Image").AddComponent<Image>();
            ui.gameObject.SetActive(true);
            var preview = new GameObject("PreviewItem").AddComponent<PreviewItemController>();
            var key = Item("Key");
            var map = Item("Map");
            var keyObject = Inactive("KeyInScene");

            // Kept so the same pick-up can be run again later.
            var pick = Collection(Reaction<PickedUpItemReaction>(r => r.item = key));
            pick.React();
            Engine.Frame();
            Assert.Equal(new[] { key }, inventory.items);
            Assert.True(ui.PreviewPanel.activeSelf);
            Assert.Same(key.inventorySprite, ui.PreviewImage.sprite);

            Collection(Reaction<PreviewReaction>(r => r.item = map)).React();
            Engine.Frame();
            Assert.Same(map.inventorySprite, ui.PreviewImage.sprite);

            Collection(Reaction<PlayItemReaction>(r => { r.item = key; r.itemObject = keyObject; })).React();
            Engine.Frame();
            Assert.Empty(inventory.items);
            Assert.True(keyObject.activeSelf);

            // The key is picked up again and made active, so losing it must clear both the list
            // and activeItem.
            pick.React();
            Engine.Frame();
            inventory.activeItem = key;
            Collection(Reaction<LostItemReaction>(r => r.item = key)).React();
            Engine.Frame();
            Assert.Empty(inventory.items);
            Assert.Null(inventory.activeItem);

            preview.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            preview.transform.localScale = Vector3.one * 2f;
            // Halfway through the 0.5 second reset the scale lies between its start of 2 and its
            // target of 1. After 0.55 seconds the rotation and scale are exactly identity and one.
            Collection(Reaction<ResetPreviewReaction>(r => r.Duration = 0.5f)).React();
            Engine.RunFor(0.25f);
            Assert.InRange(preview.transform.localScale.x, 1.1f, 1.9f);
            Assert.NotEqual(Quaternion.identity, preview.transform.localRotation);
            Engine.RunFor(0.3f);
            Assert.Equal(Quaternion.identity, preview.transform.localRotation);
            Assert.Equal(Vector3.one, preview.transform.localScale);

            // The blocker is still on at 0.9 seconds and off by 1.05 seconds.
            Collection(Reaction<BlockInputReaction>(r => r.Duration = 1f)).React();
            Engine.Frame();
            Assert.True(ui.InputBlocker.activeSelf);
            Engine.RunFor(0.9f);
            Assert.True(ui.InputBlocker.activeSelf);
            Engine.RunFor(0.15f);
            Assert.False(ui.InputBlocker.activeSelf);

            var panel = new GameObject("InventoryPanel");
            var rect = panel.AddComponent<RectTransform>();
            var layout = panel.AddComponent<InventoryLayout>();
            // The panel is anchored left at x = 0 with a 40 pixel offset. The right hand moves the
            // anchors and pivot to x = 1 and negates the offset to -40, and the left hand restores
            // both.
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0f, 0.5f);
            rect.anchoredPosition = new Vector2(40f, 0f);
            SROptions.Current.ChangeHand = SROptions.Hand.Right;
            Assert.Equal(InventorySide.RIGHT, layout.Anchor);
            Assert.Equal(new Vector2(1f, 0.5f), rect.anchorMin);
            Assert.Equal(new Vector2(1f, 0.5f), rect.anchorMax);
            Assert.Equal(new Vector2(1f, 0.5f), rect.pivot);
            Assert.Equal(new Vector2(-40f, 0f), rect.anchoredPosition);
            SROptions.Current.ChangeHand = SROptions.Hand.Left;
            Assert.Equal(new Vector2(0f, 0.5f), rect.anchorMin);
            Assert.Equal(new Vector2(40f, 0f), rect.anchoredPosition);
        }

        /// <summary>
        /// Each item gets its own sprite, so the preview checks can tell items apart with
        /// Assert.Same.
        /// </summary>
        private static Item Item(string name)
        {
            var item = ScriptableObject.CreateInstance<Item>();
            item.name = name;
            item.inventorySprite = new Sprite();
            return item;
        }

        /// <summary>
        /// Creates a reaction asset and lets the caller set its fields before it goes into a
        /// collection.
        /// </summary>
        private static T Reaction<T>(System.Action<T> set) where T : DelayedReaction
        {
            var reaction = ScriptableObject.CreateInstance<T>();
            set(reaction);
            return reaction;
        }
    }
}
