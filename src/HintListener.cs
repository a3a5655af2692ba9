using UnityEngine;

public class HintListener : MonoBehaviour
{
    public HintActivatorResolveObject[] HintActivators;

	void Start ()
    {	
	}
	
	
    /// <summary>
    /// Turns on every activator and subscribes it, including ones whose GameObject was inactive.
    /// </summary>
    public void ListeneredAll()
    {
        for (int i = 0; i < HintActivators.Length; i++)
        {
            HintActivators[i].gameObject.SetActive(true);
            // Start subscribes again, which InitListener keeps to one listener.
            HintActivators[i].InitListener();
        }
    }
}
