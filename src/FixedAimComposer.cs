using UnityEngine;
using Cinemachine;

/// Sets the camera orientation to a fixed rotation
[DocumentationSorting(DocumentationSortingAttribute.Level.UserRef)]
[AddComponentMenu("")] // Hide in menu
[SaveDuringPlay]
public class FixedAimComposer : CinemachineComponentBase
{
    public Quaternion quaternion;

    /// True if component is enabled
    public override bool IsValid { get { return enabled; } }

    /// Get the Cinemachine Pipeline stage that this component implements.
    /// Always returns the Aim stage
    public override CinemachineCore.Stage Stage { get { return CinemachineCore.Stage.Aim; } }

    /// No damping is applied
    public override float GetMaxDampTime() { return 0.0f; }

    /// Orients the camera to the fixed rotation
    /// <param name="curState">The current camera state</param>
    /// <param name="deltaTime">Not used</param>
    public override void MutateCameraState(ref CameraState curState, float deltaTime)
    {
        if (!IsValid)
            return;
        
        curState.RawOrientation = quaternion;
    }
}
