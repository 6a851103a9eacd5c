// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a data asset.
using System;
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)New(type);
            var m = Engine.MessagesOf(type);
            Engine.Call(o, m.Awake);
            Engine.Call(o, m.OnEnable);
            return o;
        }
    }
}
