/*
 * Polls one collider every frame and raises OnColliderEnabled or OnColliderDisabled only when its
 * enabled state changes. The state captured in Start serves as the baseline, so no event fires for
 * it.
 */
using UnityEngine;

public class HintActivatorCollider : HintActivator
{
    public Collider collider;

    bool prevStateCollider;

    void Start()
    {
        prevStateCollider = collider.enabled;
    }

    void Update()
    {
        TrackingCollider();
    }

    void TrackingCollider()
    {
        if (collider == null)
            return;

        if (prevStateCollider != collider.enabled)
        {
            prevStateCollider = collider.enabled;

            if (collider.enabled)
            {
                OnColliderEnabled.Invoke();
            }
            else
            {
                OnColliderDisabled.Invoke();
            }
        }
    }
}
