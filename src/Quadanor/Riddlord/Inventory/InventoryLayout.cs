using UnityEngine;

namespace Quadanor.Riddlord.Inventory
{
    public enum InventorySide
    {
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Places the inventory at the left or right screen edge, for left- or right-handed play.
    /// </summary>
    public class InventoryLayout : MonoBehaviour
    {
        [SerializeField]
        private InventorySide m_anchor;

        /// <summary>
        /// Setting a side pins this RectTransform's anchors and pivot to that edge and keeps its
        /// distance from the edge, mirrored.
        /// </summary>
        public InventorySide Anchor
        {
            get { return m_anchor; }
            set
            {
                m_anchor = value;

                RectTransform rectTransform = (RectTransform)transform;
                float edge = value == InventorySide.LEFT ? 0f : 1f;
                float offset = Mathf.Abs(rectTransform.anchoredPosition.x);

                rectTransform.anchorMin = new Vector2(edge, rectTransform.anchorMin.y);
                rectTransform.anchorMax = new Vector2(edge, rectTransform.anchorMax.y);
                rectTransform.pivot = new Vector2(edge, rectTransform.pivot.y);
                rectTransform.anchoredPosition = new Vector2(value == InventorySide.LEFT ? offset : -offset, rectTransform.anchoredPosition.y);
            }
        }
    }
}
