/*
 * Action node that shows a localized speech tooltip over a character. It uses the same speaker
 * lookup, active check, optional emotion and 0.3-second delay as the free-text variant. Unlike
 * that variant, it re-checks at display time that NPCManager and SceneManager exist and that the
 * ID has a story NPC in the current scene. It passes the locale key rather than resolved text.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Tooltips/NPC Tooltip Message (Locale)")]
[NodeWidth(300)]
public class ShowNPCMessageAction : ActionNode
{
    [SerializeField]
    private YoutuberID _youtuberId;

    [SerializeField]
    private LocaleKey _message;

    [SerializeField]
    private MelroTia.Dialogues.DialogueEmotion _emotion;

    public override void ExecuteAction()
    {
        YoutuberID youtuberId = GetInputValue("_youtuberId", _youtuberId);
        CharacterBase charBase = null;
        if(youtuberId == YoutuberID.Drone)
        {
            if (ManagerSingleton<SpawnerManager>.get.Dron != null)
            {
                charBase = ManagerSingleton<SpawnerManager>.get.Dron.GetComponent<CharacterBase>();
            }            
        }
        else if(youtuberId == YoutuberID.you)
        {
            charBase = ManagerSingleton<PlayerManager>.get.CharacterBase;
        }
        else 
        {
            StoryNPCController storyNPCcontroller = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuberId);
            
            if(storyNPCcontroller != null)
            {
                charBase = storyNPCcontroller.CharBase;
            }
        }

        if(charBase != null && charBase.gameObject.activeSelf)
        {
            if (_emotion!=null)
            {
                charBase.PlayEmotion(_emotion, 3, 0f, null);
            }

            charBase.StartCoroutine(Utils.DelayedFunction(() =>
            {
                if (ManagerSingleton<NPCManager>.get != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get != null)
                {
                    StoryNPCController npc = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuberId);
                    // The message appears only when GetStoryNPCByID finds an in-scene NPC for the
                    // ID, even if the speaker was resolved earlier as the drone or the player. An
                    // NPC that left the scene during the delay gets no text.
                    if (npc != null && npc.IsInscene(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene) && charBase != null)
                    {
                        // The key, not the locale text, is handed to NPCManager.
                        ManagerSingleton<NPCManager>.get.ShowNPCSpeakingText(youtuberId, charBase.gameObject, _message.key);
                    }
                }
            }, 0.3f));
        }
    }
}
