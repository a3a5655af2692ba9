/*
 * Base holding the two events that HintActivatorCollider raises when its tracked collider switches
 * on or off.
 */
using UnityEngine;
using UnityEngine.Events;

public class HintActivator : MonoBehaviour
{
    public UnityEvent OnColliderEnabled;
    public UnityEvent OnColliderDisabled;
}
