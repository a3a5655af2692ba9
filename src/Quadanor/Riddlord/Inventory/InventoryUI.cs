using System.Collections;
using Quadanor.Core;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Inventory
{
    /// <summary>
    /// The inventory's screen part: the hint marker, the full-screen input blocker and the item
    /// preview panel.
    /// </summary>
    public class InventoryUI : Singleton<InventoryUI>
    {
        public PinHintMarker PinHintMarker;

        /// <summary>
        /// Full-screen raycast target; while it is active the scene behind it gets no input.
        /// </summary>
        public GameObject InputBlocker;

        public GameObject PreviewPanel;
        public Image PreviewImage;

        private Coroutine m_unblockCoroutine;

        /// <summary>
        /// Blocking with a positive duration unblocks after it (scaled time); a zero duration blocks
        /// until BlockInput is called with block false. A new call replaces a pending unblock.
        /// </summary>
        public void BlockInput(float duration, bool block)
        {
            if (m_unblockCoroutine != null)
            {
                StopCoroutine(m_unblockCoroutine);
                m_unblockCoroutine = null;
            }

            InputBlocker.SetActive(block);

            if (block && duration > 0f)
            {
                m_unblockCoroutine = StartCoroutine(UnblockAfter(duration));
            }
        }

        private IEnumerator UnblockAfter(float duration)
        {
            yield return new WaitForSeconds(duration);
            InputBlocker.SetActive(false);
            m_unblockCoroutine = null;
        }

        /// <summary>
        /// Opens the preview panel showing the item's inventory sprite.
        /// </summary>
        public void SetPreviewItem(Item item)
        {
            PreviewImage.sprite = item.inventorySprite;
            PreviewPanel.SetActive(true);
        }

        public void ClosePreviewPanel()
        {
            PreviewPanel.SetActive(false);
        }
    }
}
