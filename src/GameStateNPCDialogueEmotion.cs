/*
 * Stops walking and plays a configured emotion on a story NPC for emotionDuration, then cancels
 * it. After that it launches graphToContinue with that NPC, or returns to idle if no graph is set.
 * If the NPC cannot be found, it skips the emotion and takes the same branch at once.
 */
using UnityEngine;
using MelroTia.Dialogues;

[CreateAssetMenu(menuName = "Game States/NPC Dialogue Emotion")]
public class GameStateNPCDialogueEmotion : GameStateBase
{
    public YoutuberID youtuberToAnimate;
    public DialogueEmotion emotion;
    public float emotionDuration = 1;
    public DialogueGraph graphToContinue;

    public override void OnEnterImpl()
    {
        PlayerManager.get.DisableWalking();

        var npc = NPCManager.get.GetStoryNPCByID(youtuberToAnimate);
        if (npc != null)
        {
            // The continuation runs in the completion callback, so this state stays active while
            // the emotion plays.
            npc.CharBase.PlayEmotion(emotion, emotionDuration, 0, delegate {
                npc.CharBase.CancelEmotion(true);
                if (graphToContinue != null)
                {
                    GameStateDialogue.LaunchDialogue(graphToContinue, youtuberToAnimate);
                }
                else
                {
                    GameStateManager.get.ChangeGameState("GameStateIdle");
                }
                
            });
        }
        else if (graphToContinue != null)
        {
            GameStateDialogue.LaunchDialogue(graphToContinue, youtuberToAnimate);
        }
        else
        {
            GameStateManager.get.ChangeGameState("GameStateIdle");
        }
    }

    public override void OnExitImpl()
    {
       
    }

    public override void OnUpdateImpl()
    {
    }
}
