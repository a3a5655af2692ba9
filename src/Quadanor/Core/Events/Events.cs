/*
 * Concrete serializable UnityEvent types, one for each argument type: GameObject, string, Vector2,
 * float, bool and pointer event data. They can be declared as serialized fields and wired up in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Core.Events
{
    [System.Serializable]
    public class EventGameObject:UnityEvent<GameObject>
    {

    }
    [System.Serializable]
    public class EventString : UnityEvent<string>
    {

    }
    [System.Serializable]
    public class EventVector2:UnityEvent<Vector2>
    {

    }
    [System.Serializable]
    public class EventFloat : UnityEvent<float>
    {
    }
    [System.Serializable]
    public class EventBoolean : UnityEvent<bool>
    {
    }
    [System.Serializable]
    public class EventPointerEventData : UnityEvent<PointerEventData>
    {
    }
}
