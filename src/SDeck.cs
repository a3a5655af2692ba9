using UnityEngine;
using Quadanor.Core.Bridge;

/// <summary>
/// Scene holder that exposes a deck asset in the inspector.
/// </summary>
public class SDeck : MonoBehaviour
{
    public soDeck soDeck;

    // Use this for initialization
    void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
