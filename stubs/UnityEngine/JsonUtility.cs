// Stand-in for the engine's JsonUtility, handing on to Newtonsoft.Json with the engine's rules: public fields and
// [SerializeField] private fields (no properties), objects made without running a constructor, references to engine
// objects written as their instance ID, and "" or null giving null.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, Settings());
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings());
        }

        static JsonSerializerSettings Settings()
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new EngineContractResolver(),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                FloatFormatHandling = FloatFormatHandling.DefaultValue,
            };
        }

        class EngineContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);
                if (contract is JsonObjectContract oc && !objectType.IsAbstract && !objectType.IsInterface && !typeof(Object).IsAssignableFrom(objectType))
                    oc.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                var chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Auto-property backing fields (names with '<') are skipped even when
                        // marked [field: SerializeField], which Unity does serialize.
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.Name.Contains("<")) continue;
                        // Field types are not checked, so a Dictionary or a nested custom class
                        // without [Serializable] is written and read here, whereas Unity's
                        // JsonUtility leaves such fields out.
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) members.Add(f);
                    }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                Type ft = ((FieldInfo)member).FieldType;
                Type element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : ft;
                if (typeof(Object).IsAssignableFrom(element))
                {
                    if (ft == element) p.Converter = new ObjectReferenceConverter();
                    else p.ItemConverter = new ObjectReferenceConverter();
                }
                return p;
            }
        }

        /// <summary>An engine object inside another is written as {"instanceID": n} and read back from the live objects.</summary>
        class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var token = Newtonsoft.Json.Linq.JToken.Load(reader);
                int id = (int?)token["instanceID"] ?? 0;
                return id == 0 ? null : Engine.LiveObjects(typeof(Object)).FirstOrDefault(x => x.GetInstanceID() == id && objectType.IsInstanceOfType(x));
            }
        }
    }
}
