/*
 * Runs a beach dance minigame against the story NPC Ziggy. On entry it clears the dance screen and
 * warps Ziggy to a named walk point. When the warp finishes, it picks a random dance and trend and
 * passes itself to the screen's StartGame. The screen then drives the game through the public
 * methods here: starting and stopping each dancer, playing the win or loss reactions and unlocking
 * the chosen trend. Those methods rely on ziggy, dance and trend, which are set during entry and
 * the warp callback.
 */
using MelroTia.Dialogues;
using MelroTia.UI;
using MelroTia.Manager;
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(menuName = "Game States/" + "UI Beach Dance Game")]
public class GameStateUIBeachDanceGame : GameStateUIGeneric
{
    [Header("Dialogues")]
    public DialogueGraph dialogueOnGameWon;
    public DialogueGraph dialogueOnGameLost;

    [Header("Beach Dance Game Settings")]
    public int initialSequenceButtonActions = 4;
    public int initialRounds = 3;
    public float timeToAnswer = 3.0f;
    public float playerTurnTitleTime = 1.0f;
    public float timeDpadFocusedButton = 1.0f;
    public float roundTitleTime = 1.0f;

    [Header("Dances")]
    public DanceInfo[] allAvailableDances;

    [Header("Animations")]
    public DialogueEmotion winEmotion;
    public DialogueEmotion loseEmotion;

    [Header("Warp Point Ziggy")]
    public WalkPointName point;
    

    #region members

    DB.Dances dance;
    TrendName trend;

    StoryNPCController ziggy;

    #endregion

    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        //Disable all the menu from the UIBeachDance
        UIBeachDanceGame uiGame = ManagerSingleton<UIManager>.get.currentScreen as UIBeachDanceGame;
        // This runs after base.OnEnterImpl so that it acts on the screen the base showed, and it
        // expects LaunchScreen to be a UIBeachDanceGame.
        uiGame.DesactiveAll();
        
        ziggy = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(YoutuberID.Ziggy);
        ziggy.LookAtPlayer(true);
        // The walk point is the GameObject whose name equals the enum value's text. The game only
        // starts inside the completion callback, after the warp is done.
        ziggy.WarpToWalkpoint(GameObject.Find(point.ToString()).GetComponent<WalkPoint>(), true, ()=> 
        {
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length
            // - 1; with three dances each has one chance in three. The array needs at least one
            // entry.
            int index = Random.Range(0, allAvailableDances.Length);
            var d = allAvailableDances[index];
            dance = ManagerSingleton<DataManager>.get.db.Dances.GetByID(d.type);
            trend = d.trend;
            CameraManager.get.BackToFollow();
            (ManagerSingleton<UIManager>.get.currentScreen as UIBeachDanceGame).StartGame(this);
        });

        //Play sound when entered
        ManagerSingleton<SoundManager>.get.PlayNamedSong("dance", false, true);
    }

    public override void OnExitImpl()
    {
        base.OnExitImpl();
        ManagerSingleton<SoundManager>.get.ChangeMusicScene();
    }

    public void StartDanceZiggy()
    {
        ziggy.CharBase.PlayDance(dance, 30f);
    }

    public void StartDancePlayer()
    {
        ManagerSingleton<PlayerManager>.get.CharacterBase.PlayDance(dance, timeToAnswer);
    }

    public void StopDanceZiggy()
    {
        ziggy.CharBase.StopDance();
    }

    public void StopDancePlayer()
    {
        ManagerSingleton<PlayerManager>.get.CharacterBase.StopDance();
    }

    public void PlayWonAnimations()
    {
        StopDancePlayer();
        
        ziggy.LookAtPlayer(true);
        // Player and Ziggy show opposite emotions, and each restores itself from its position
        // anchor once its emotion ends.
        ManagerSingleton<PlayerManager>.get.CharacterBase.PlayEmotion(winEmotion, 1.5f, 0.0f, () => ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking());
        ziggy.CharBase.PlayEmotion(loseEmotion, 1.5f, 0.0f, () => ziggy.CharBase.RestoreFromPositionAnchor());
    }

    /// <summary>
    /// Mirrors PlayWonAnimations with the emotions swapped: the player shows loseEmotion and Ziggy
    /// shows winEmotion.
    /// </summary>
    public void PlayLostAnimations()
    {
        StopDancePlayer();
        ziggy.LookAtPlayer(true);
        ManagerSingleton<PlayerManager>.get.CharacterBase.PlayEmotion(loseEmotion, 1.5f, 0.0f, () => ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking());
        ziggy.CharBase.PlayEmotion(winEmotion, 1.5f, 0.0f, () => ziggy.CharBase.RestoreFromPositionAnchor());
    }

    public void UnlockTrend()
    {
        // Shows the trend paired with the dance picked on entry, so this needs the warp callback
        // to have set trend.
        ManagerSingleton<DataManager>.get.trends.ShowTrendActivePoint(trend);
    }

    #region helper structs

    /// <summary>
    /// An inspector entry pairing a dance with the trend that UnlockTrend shows when that dance is
    /// the one picked.
    /// </summary>
    [System.Serializable]
    public struct DanceInfo
    {
        public DanceID type;
        public TrendName trend;
    }

    #endregion
}
