/*
 * Contract for an NPC in photo mode: entering and leaving, posing, dancing and looking at the
 * camera.
 */
    public interface INPCPhoto
    {
        void OnEnterPhoto();
        void OnExitPhoto();
        void PhotoPose(MelroTia.Dialogues.DialogueEmotion[] poses);
        void PhotoDance(DB.Dances dance);
        void PhotoLookCamera(bool look);
    }
