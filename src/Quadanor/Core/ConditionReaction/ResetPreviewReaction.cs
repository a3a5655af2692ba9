/*
 * Asks the PreviewItemController singleton to reset the previewed item's rotation and scale over
 * Duration when the reaction fires, and does nothing if no controller instance exists.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction {

    public class ResetPreviewReaction : DelayedReaction
    {
        public float Duration;

        protected override void SpecificInit()
        {
            
        }

        protected override void ImmediateReaction()
        {
            if (Singleton<PreviewItemController>.Instance != null)
            {
                Singleton<PreviewItemController>.Instance.ResetItemRotationAndScale(Duration);
            }
        }
    }
}
