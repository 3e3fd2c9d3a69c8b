/*
 * A Cinemachine aim-stage component that turns the virtual camera toward a chosen character,
 * either the player or a story NPC, shifted by offset. It does nothing until the controller is
 * initialized, then looks up the character's transform once and caches it. The rotation is applied
 * immediately, with no damping.
 */
using Cinemachine;
using Cinemachine.Utility;
using UnityEngine;

[DocumentationSorting(DocumentationSortingAttribute.Level.UserRef)]
[AddComponentMenu("")] // Don't display in add component menu
[SaveDuringPlay]
public class LookAtYoutuberComposer : CinemachineComponentBase
{
    /// <summary>
    /// YoutuberID.None disables the component.
    /// </summary>
    public override bool IsValid => this.youtuber != YoutuberID.None;

    public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Aim;
    
    public YoutuberID youtuber;

    public Vector3 offset;

    private Transform youtuberPosition;

    public override float GetMaxDampTime()
    {
        return 0f;
    }

    public override void MutateCameraState(ref CameraState curState, float deltaTime)
    {
        if (!this.IsValid)
        {
            return;
        }

        if (NorsatixController.Instance == null || !NorsatixController.Instance.IsInitialized)
        {
            return;
        }
        
        if (this.youtuberPosition == null)
        {
            if (this.youtuber == YoutuberID.you)
            {
                this.youtuberPosition = ManagerSingleton<PlayerManager>.Get.Player.transform;
            }
            else
            {
                this.youtuberPosition = ManagerSingleton<NPCManager>.Get.GetStoryNPCByID(this.youtuber).transform;
            }
        }

        // The offset is added to the direction, so the camera looks at the character's position
        // plus offset.
        Vector3 dir = youtuberPosition.transform.position - curState.CorrectedPosition + this.offset;
        
        if (dir.magnitude > UnityVectorExtensions.Epsilon)
        {
            // LookRotation has no defined roll when the direction is parallel to the up vector, so
            // that case rotates forward straight onto the direction instead. A near-zero direction
            // leaves the orientation unchanged.
            if (Vector3.Cross(dir.normalized, curState.ReferenceUp).magnitude < UnityVectorExtensions.Epsilon)
            {
                    curState.RawOrientation = Quaternion.FromToRotation(Vector3.forward, dir);
            }
            else
            {
                curState.RawOrientation = Quaternion.LookRotation(dir, curState.ReferenceUp);
            }
        }
    }
}
