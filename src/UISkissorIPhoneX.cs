/*
 * On Start, when BlackStripIPhoneX's aspect-ratio check matches, insets this RectTransform by
 * HorizontalPadding on each enabled side.
 */
using UnityEngine;

public class UISkissorIPhoneX : MonoBehaviour
{
    public int HorizontalPadding = 20;
    public bool ApplyLeftPassing = true;
    public bool ApplyRightPassing = true;

    void Start ()
    {
        if (BlackStripIPhoneX.IsIPhoneX())
        {
            if (ApplyLeftPassing)
            {
                // Assigning offsetMin or offsetMax also sets the bottom or top offset to 0. With
                // the default padding of 20, each enabled edge moves 20 units inward.
                gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(HorizontalPadding, 0);
            }
            if (ApplyRightPassing)
            {
                gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(-HorizontalPadding, 0);
            }
        }
    }
}
