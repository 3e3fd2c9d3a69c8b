using UnityEngine;
#if UNITY_2019_1_OR_NEWER && UNITY_EDITOR
using UnityEditor;
#endif

namespace AwesomeToon
{
    internal struct LightSet
    {
        public int id;
        public Light light;
        public Vector3 dir;
        public Color color;
        public float atten;
        public float inView;

        public LightSet(Light newLight)
        {
            light  = newLight;
            id     = newLight.GetInstanceID();
            dir    = Vector3.zero;
            color  = Color.black;
            color.a= 0.01f;
            atten  = 0;
            inView = 1.1f; //Out of camera
        }
    }
}
