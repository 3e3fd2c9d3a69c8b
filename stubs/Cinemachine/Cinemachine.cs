// Stand-in for the Cinemachine package: virtual cameras, their pipeline components and the brain, as state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public static class CinemachineCore
    {
        public enum Stage { Body, Aim, Noise, Finalize }
        public delegate float AxisInputDelegate(string axisName);
        public static AxisInputDelegate GetInputAxis;
        internal static readonly List<CinemachineVirtualCameraBase> live = new List<CinemachineVirtualCameraBase>();
    }

    namespace Utility { public static class UnityVectorExtensions { public const float Epsilon = 0.0001f; } }

    public struct CameraState
    {
        public Vector3 CorrectedPosition;
        public Quaternion RawOrientation;
        public Vector3 ReferenceUp;
    }

    public struct LensSettings { public float FieldOfView; }

    public struct AxisState { public float Value, m_MinValue, m_MaxValue; }

    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut }
        public Style m_Style;
        public float m_Time;
    }

    public class DocumentationSortingAttribute : Attribute
    {
        public enum Level { UserRef }
        public DocumentationSortingAttribute(Level level) { }
    }

    public class SaveDuringPlayAttribute : Attribute { }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int m_Priority = 10;
        public Transform m_Follow, m_LookAt;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public Transform Follow { get => m_Follow; set => m_Follow = value; }
        public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }

        protected virtual void OnEnable() { if (!CinemachineCore.live.Contains(this)) CinemachineCore.live.Add(this); }
        protected virtual void OnDisable() => CinemachineCore.live.Remove(this);
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };

        public CinemachineComponentBase[] GetComponentPipeline() => GetComponents<CinemachineComponentBase>();
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }

    public class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };
        public AxisState m_XAxis = new AxisState { m_MinValue = -180f, m_MaxValue = 180f };
        public AxisState m_YAxis = new AxisState { Value = 0.5f, m_MaxValue = 1f };
        private CinemachineVirtualCamera[] rigs;

        public CinemachineVirtualCamera GetRig(int i)
        {
            if (rigs == null)
                rigs = new[] { "TopRig", "MiddleRig", "BottomRig" }.Select(n =>
                {
                    var go = new GameObject(n);
                    go.transform.SetParent(transform, false);
                    return go.AddComponent<CinemachineVirtualCamera>();
                }).ToArray();
            return i >= 0 && i < rigs.Length ? rigs[i] : null;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public virtual bool IsValid => enabled;
        public abstract CinemachineCore.Stage Stage { get; }
        public virtual float GetMaxDampTime() => 0f;
        public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;

        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            Transform follow = GetComponent<CinemachineVirtualCameraBase>()?.Follow;
            if (IsValid && follow != null) curState.CorrectedPosition = follow.position + follow.rotation * m_FollowOffset;
        }
    }

    public class CinemachineComposer : CinemachineComponentBase
    {
        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Aim;

        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            Transform lookAt = GetComponent<CinemachineVirtualCameraBase>()?.LookAt;
            if (IsValid && lookAt != null && (lookAt.position - curState.CorrectedPosition).sqrMagnitude > 0f) curState.RawOrientation = Quaternion.LookRotation(lookAt.position - curState.CorrectedPosition, Vector3.up);
        }
    }

    // The brain follows the live camera of highest priority; a change of camera starts a blend of the default length.
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition { m_Style = CinemachineBlendDefinition.Style.EaseInOut, m_Time = 2f };
        private CinemachineVirtualCameraBase active;
        private float blendEnd;

        public bool IsBlending => Time.time < blendEnd;

        private void LateUpdate()
        {
            CinemachineVirtualCameraBase best = null;
            foreach (var cam in CinemachineCore.live)
                if (cam != null && cam.isActiveAndEnabled && (best == null || cam.Priority > best.Priority)) best = cam;
            if (best == active) return;
            if (active != null && m_DefaultBlend.m_Style != CinemachineBlendDefinition.Style.Cut) blendEnd = Time.time + m_DefaultBlend.m_Time;
            active = best;
        }
    }
}
