// Stand-in for the Unity engine: ScriptableObject, a data asset created in code.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serializer.New(type);
            Serializer.FillNulls(so);
            Created(so);
            return so;
        }
        internal static void Created(ScriptableObject so)
        {
            EngineHost.scriptables.Add(so);
            Lifecycle.Send(so, "Awake");
            Lifecycle.Send(so, "OnEnable");
        }
    }
}
