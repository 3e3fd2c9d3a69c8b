// Stand-in for the Unity engine: Animator and its controllers, clips and state info. States and parameters are kept as set;
// a state's normalized time runs with Time.time over its clip's length (1 s when the controller holds no clip of that name).
// No humanoid rig or IK pass exists, so bones are not found and IK goals are accepted and dropped.
// The controller's first clip is its default state, entered when the animator's object becomes active; a trigger, or a bool set true,
// enters the state its transition leads to, else the clip of its name, if the controller holds one; a clip's events are sent, as their
// time comes, to the scripts of the animator's object, and its curves set the fields they are bound to (a float field of a component
// under the animator's object) each frame while it plays; a looping clip sends its events on each turn. A controller set on an active
// animator enters its default state at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }
    public enum HumanBodyBones { UpperChest = 54 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public bool isLooping { get; set; }
        public Vector3 averageSpeed { get; set; } // the root's speed, in its own space, that the clip moves it by (root motion)
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        internal readonly List<(string path, Type type, string field, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves.Add((relativePath, type, propertyName, curve));
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
        // The controller's transitions from any state on a trigger or bool, to a state of another name: parameter, state.
        public Dictionary<string, string> transitions { get; set; } = new Dictionary<string, string>();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public override AnimationClip[] animationClips => runtimeAnimatorController ? runtimeAnimatorController.animationClips : base.animationClips;
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public static int StringToHash(string name)
        {
            int h = (int)Crc32.Compute(Encoding.UTF8.GetBytes(name ?? ""), 0, Encoding.UTF8.GetByteCount(name ?? ""));
            lock (names) names[h] = name;
            return h;
        }

        RuntimeAnimatorController controller;
        readonly List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        [NonSerialized] string stateName;
        [NonSerialized] int stateHash;
        [NonSerialized] float stateStart, stateOffset, transitionEnd;
        float m_Speed = 1f;

        public AnimatorCullingMode cullingMode { get; set; }
        public Vector3 deltaPosition { get; private set; }
        public Vector3 rootPosition => transform.position;
        public Quaternion rootRotation => transform.rotation;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                parameterList.Clear(); values.Clear(); stateName = null; stateHash = 0;
                var root = value as AnimatorOverrideController;
                foreach (var p in (root ? root.runtimeAnimatorController ?? value : value)?.parameters ?? new AnimatorControllerParameter[0]) parameterList.Add(p);
                if (isActiveAndEnabled) Restart();
            }
        }
        public float speed { get => m_Speed; set { stateOffset = Elapsed(); stateStart = Time.time; m_Speed = value; } }

        public AnimatorControllerParameter[] parameters => parameterList.ToArray();
        public int parameterCount => parameterList.Count;
        public AnimatorControllerParameter GetParameter(int index) => parameterList[index];

        void Set(int id, string name, object v, AnimatorControllerParameterType type)
        {
            if (!parameterList.Exists(p => p.nameHash == id))
                parameterList.Add(new AnimatorControllerParameter { name = name ?? (names.TryGetValue(id, out var n) ? n : id.ToString()), type = type });
            values[id] = v;
        }
        T Get<T>(int id) => values.TryGetValue(id, out object v) && v is T t ? t : default;
        public void SetBool(string name, bool value)
        {
            Set(StringToHash(name), name, value, AnimatorControllerParameterType.Bool);
            if (value) Transition(name);
        }
        public void SetBool(int id, bool value) => Set(id, null, value, AnimatorControllerParameterType.Bool);
        public void SetTrigger(string name)
        {
            Set(StringToHash(name), name, true, AnimatorControllerParameterType.Trigger);
            Transition(name);
        }
        // The state a transition on the parameter leads to, else the clip of its name, if the controller holds one.
        void Transition(string name)
        {
            if (controller && controller.transitions.TryGetValue(name, out var state)) Play(state);
            else if (controller && Array.Exists(controller.animationClips, c => c && c.name == name)) Play(name);
        }
        public void SetTrigger(int id) => Set(id, null, true, AnimatorControllerParameterType.Trigger);
        public void SetFloat(string name, float value) => Set(StringToHash(name), name, value, AnimatorControllerParameterType.Float);
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(name);
            SetFloat(name, dampTime <= 0f ? value : cur + (value - cur) * (1f - MathF.Exp(-deltaTime / dampTime)));
        }
        public float GetFloat(string name) => Get<float>(StringToHash(name));

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(StringToHash(stateName), normalizedTime, 0f, 0f);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(stateNameHash, normalizedTime, 0f, 0f);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) =>
            Enter(StringToHash(stateName), float.NegativeInfinity, fixedTimeOffset, fixedTransitionDuration);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) =>
            Enter(stateHashName, float.NegativeInfinity, fixedTimeOffset, fixedTransitionDuration);

        void Enter(int hash, float normalizedTime, float fixedOffset, float duration)
        {
            string name = names.TryGetValue(hash, out var n) ? n : null;
            if (name != null && name.StartsWith("Base Layer.")) name = name.Substring(11);
            bool same = name != null ? name == stateName : hash == stateHash;
            stateName = name; stateHash = name != null ? StringToHash(name) : hash;
            stateStart = Time.time;
            transitionEnd = Time.time + Math.Max(0f, duration);
            if (!float.IsNegativeInfinity(normalizedTime)) stateOffset = normalizedTime * Length;
            else if (!same || duration > 0f || fixedOffset != 0f) stateOffset = fixedOffset;
            else stateOffset = Elapsed();
            eventsDone = -1f;
            if (State is AnimationClip c && (c is UnityEditor.Animations.BlendTree || c.events.Length > 0 || c.curves.Count > 0) && !playing.Contains(this)) playing.Add(this);
        }

        static readonly List<Animator> playing = new List<Animator>();
        [NonSerialized] float eventsDone;

        internal void Restart()
        {
            if (controller && controller.animationClips.Length > 0 && controller.animationClips[0]) Play(controller.animationClips[0].name);
        }

        // After the frame's Update: each playing clip's events whose time has come, then its root motion.
        internal static void Tick()
        {
            foreach (var a in playing.ToArray())
            {
                if (!a || !a.isActiveAndEnabled || a.Clip is not AnimationClip clip) { playing.Remove(a); continue; }
                float t = a.Elapsed(), done = a.eventsDone;
                a.eventsDone = t;
                if (t >= clip.length && !clip.isLooping) playing.Remove(a);
                foreach (var (path, type, field, curve) in clip.curves)
                    if ((string.IsNullOrEmpty(path) ? a.transform : a.transform.Find(path))?.gameObject.GetComponent(type) is Component target)
                        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.SetValue(target, curve.Evaluate(Math.Min(t, clip.length)));
                foreach (var e in clip.events)
                    if (clip.isLooping ? MathF.Floor((t - e.time) / clip.length) > MathF.Floor((MathF.Max(done, -1e-6f) - e.time) / clip.length) : e.time > done && e.time <= t)
                        foreach (var m in a.GetComponents<MonoBehaviour>()) Lifecycle.Send(m, e.functionName);
                a.deltaPosition = a.transform.rotation * clip.averageSpeed * (Time.deltaTime * a.m_Speed); // the frame's root motion, handed to
                foreach (var m in a.GetComponents<MonoBehaviour>()) Lifecycle.Send(m, "OnAnimatorMove"); // whoever moves the character by it
            }
        }

        AnimationClip State => stateName == null || !controller ? null : Array.Find(controller.animationClips, c => c && c.name == stateName);
        AnimationClip Clip => State is UnityEditor.Animations.BlendTree tree ? tree.Child(GetFloat(tree.blendParameter)) : State;
        float Length => Clip is AnimationClip c && c.length > 0f ? c.length : 1f;
        float Elapsed() => stateOffset + (Time.time - stateStart) * m_Speed;

        public bool IsInTransition(int layerIndex) => stateHash != 0 && Time.time < transitionEnd;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            shortNameHash = stateHash,
            fullPathHash = stateName != null ? StringToHash("Base Layer." + stateName) : stateHash,
            length = Length,
            normalizedTime = stateHash == 0 ? 0f : Elapsed() / Length
        };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => GetCurrentAnimatorStateInfo(layerIndex); // a cross-fade switches the state at once
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            Clip is AnimationClip c ? new[] { new AnimatorClipInfo { clip = c, weight = 1f } } : new AnimatorClipInfo[0];

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { }
        public void StopPlayback() { }
    }
}
namespace UnityEditor.Animations
{
    // A state of clips blended by a float parameter (one dimension, as the editor builds it): the stand-in plays the child of most weight,
    // the one whose threshold is nearest the parameter's value, as the state's clip (its length, events and curves, on the state's clock).
    public class BlendTree : UnityEngine.AnimationClip
    {
        public string blendParameter { get; set; } = "";
        readonly List<(UnityEngine.AnimationClip clip, float threshold)> children = new List<(UnityEngine.AnimationClip, float)>();
        public void AddChild(UnityEngine.AnimationClip motion, float threshold) => children.Add((motion, threshold));
        internal UnityEngine.AnimationClip Child(float value) => children.Count == 0 ? null : children.MinBy(c => Math.Abs(c.threshold - value)).clip;
    }
}
