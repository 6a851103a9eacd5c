// Stand-in for the Unity engine (UnityEngine): JsonUtility with Unity's serialization rules, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
namespace UnityEngine
{
    public static class JsonUtility
    {
        // public and [SerializeField] fields of serializable types; engine object references are left out
        sealed class Resolver : DefaultContractResolver
        {
            static bool Ref(Type t) => typeof(Object).IsAssignableFrom(t.GetElementType() ?? (t.IsGenericType ? t.GetGenericArguments()[0] : t));
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Object.Fields(t).Where(f => !Ref(f.FieldType)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                // built here rather than by the base, which would also take [OnSerializing]-style methods as callbacks
                var c = new JsonObjectContract(t) { DefaultCreator = () => Object.New(t) };
                foreach (var p in CreateProperties(t, MemberSerialization.OptOut)) c.Properties.AddProperty(p);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(), ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// Newtonsoft writes primitives, arrays and lists given at the top level as such; Unity's
        /// JsonUtility only supports a plain class or struct there.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }
}
