/*
 * Shows the stripe objects only when the screen's width-to-height ratio lies strictly between 2.1
 * and 2.2, and hides them otherwise.
 */
using UnityEngine;

public class BlackStripIPhoneX : MonoBehaviour
{
    public GameObject[] Stripes;
	
    void Start()
    {
        if (Stripes == null)
        {
            return;
        }
        foreach (GameObject Stripe in Stripes)
        {
            Stripe.SetActive(IsIPhoneX());
        }
    }

    public static bool IsIPhoneX()
    {
        // For example, 2436 by 1125 gives about 2.17 and matches, while any portrait screen gives
        // below 1.
        float AspectRatio = (float)Screen.width / (float)Screen.height;
        return AspectRatio > 2.1f && AspectRatio < 2.2f;
    }
}
