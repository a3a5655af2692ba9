using UnityEngine;

namespace Quadanor.Core
{
    /// <summary>
    /// Gives a MonoBehaviour a static Instance: the one registered in Awake, else the first live one found in the
    /// scene. Subclasses that override Awake without calling base are still found by the lookup.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = this as T;
        }
    }
}
