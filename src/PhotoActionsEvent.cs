/*
 * Carries what should change in a photo scene: camera gaze, poses and dance, each with its own
 * change flag. The event asset stores the payload and only accepts PhotoActionsEventData through
 * data.
 */
using UnityEngine;

[System.Serializable]
public class PhotoActionsEventData : GameEventData
{
    public bool isLookingAtCamera;
    public bool lookingAtCameraChange;
    public MelroTia.Dialogues.DialogueEmotion[] poses;
    public bool poseChange;
    public DB.Dances dance;
    public bool danceChange;

    /// <summary>
    /// Each value parameter comes paired with a flag of its own, so a listener can tell which parts
    /// the sender meant to change. The poses array reference is stored exactly as it was passed.
    /// </summary>
    public PhotoActionsEventData(bool isLookingAtCamera, bool lookingAtCameraChange, MelroTia.Dialogues.DialogueEmotion[] poses, bool poseChange, DB.Dances dance, bool danceChange)
    {
        this.isLookingAtCamera = isLookingAtCamera;
        this.lookingAtCameraChange = lookingAtCameraChange;
        this.poses = poses;
        this.poseChange = poseChange;
        this.dance = dance;
        this.danceChange = danceChange;
    }
}


[CreateAssetMenu(menuName = "Game Events/PhotoActions", fileName = "PhotoActionsEvent")]
public class PhotoActionsEvent : GameEvent
{
    [Space]
    [SerializeField] PhotoActionsEventData _text;

    public override GameEventData data
    {
        get => _text;
        set
        {
            if (value is PhotoActionsEventData photoaActionsEventData)
                _text = photoaActionsEventData;
        }
    }

    public override System.Type GetDataType() => typeof(PhotoActionsEventData);
}
