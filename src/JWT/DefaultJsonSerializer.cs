/*
 * Implements IJsonSerializer by passing objects and JSON straight to Unity's JsonUtility, so only
 * Unity-serializable fields are read or written.
 */
using UnityEngine;

namespace JWT
{
    public class DefaultJsonSerializer : IJsonSerializer
    {
        public string Serialize(object obj)
        {
            return JsonUtility.ToJson(obj);
        }

        public T Deserialize<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }
    }
}
