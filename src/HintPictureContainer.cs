/*
 * Holds the sprites Hint shows for a "Picture" hint, indexed by hint step.
 */
using UnityEngine;

public class HintPictureContainer : MonoBehaviour
{
    public Sprite[] PictureContainer;

	void Start ()
    {
		
	}
}
