/*
 * On Awake, calls Reset on every listed ResettableScriptableObject, in array order.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction{
    public class DataResetter:MonoBehaviour {


        public ResettableScriptableObject[] resettableScriptableObjects;
        

        private void Awake()
        {
            for (int i = 0; i < resettableScriptableObjects.Length; i++)
            {
                resettableScriptableObjects[i].Reset();
            }
        }

    }
}
