/*
 * Listens to ActiveObjectResolver's active-object changes. While this component is enabled, it
 * raises OnEnableObject when the reported name equals ActivateObject's name and OnDisableObject
 * for any other name. Start subscribes through InitListener, which HintListener also calls.
 */
using UnityEngine;
using UnityEngine.Events;

public class HintActivatorResolveObject : MonoBehaviour 
{
    public UnityEvent OnEnableObject;
    public UnityEvent OnDisableObject;

    public GameObject ActivateObject;

    void Start ()
    {
        InitListener();
    }
	
	void Update () 
    {
        
	}

    public void InitListener()
    {
        // Removing first keeps the listener from being added twice when Start runs after
        // HintListener.ListeneredAll.
        ActiveObjectResolver.Instance.OnActiveObjectChanged.RemoveListener(OnActiveObject);
        ActiveObjectResolver.Instance.OnActiveObjectChanged.AddListener(OnActiveObject);
    }

    void OnActiveObject(string Name)
    {
        // A disabled component ignores changes but stays subscribed.
        if (this.enabled)
        {
            if (ActivateObject.name == Name)
            {
                OnEnableObject.Invoke();
            }
            else
            {
                OnDisableObject.Invoke();
            }
        }
      
    }
}
