/*
 * Scales the EventSystem drag threshold to screen density relative to 160 dpi, never lowering the
 * default.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdUtility : MonoBehaviour
{
    void Start()
    {
        int DefaultThreshold = EventSystem.current.pixelDragThreshold;

        int threshold = Mathf.Max(DefaultThreshold, (int)(DefaultThreshold * Screen.dpi / 160f));

        EventSystem.current.pixelDragThreshold = threshold;
    }
}
