/*
 * Names each camera mode the game can switch between. The numbered comments give each member's
 * implicit integer value, so they must match the declaration order.
 */
using UnityEngine;
using Cinemachine;

public enum CameraType
{
    /// <summary>
    /// FollowCam is value zero, so it is the default for an unset CameraType field.
    /// </summary>
    FollowCam,		        // 0 - Normal follow
	ActionCam,		        // 1 - For breakouts or chases
	CaptureCam,             // 2 - Used when capturing the NPC
    CapturePortraitCam,     // 3 - Used to remark that the capture was a success
    WorkbenchCam,           // 4 - Fixed virtual camera for the workbench zone
    CaptureBackCam,         // 5 - Used when the player/squid closes in to the NPC back
    GeneralSceneCam,        // 6 - General Scene Camera
    GeneralSceneCam2,       // 7 - General Scene Camera
    GeneralSceneCam3,       // 8 - General Scene Camera
    GeneralSceneCam4,       // 9 - General Scene Camera
    GeneralSceneCam5,       // 10 - General Scene Camera
    OpenPackage,            // 11 - FX rewards card
}
