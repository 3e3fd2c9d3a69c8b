/*
 * Shows the result of a recording and applies its effects. Entry marks the first and last clips,
 * updates screenplay, item and trend-investigation statistics and computes the item score, then
 * shows the drone UI. Save and discard events arrive through OnBroadcast; saving stores the video
 * and may consume USB items, and both paths return to idle.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Capture Video Results")]
public class GameStateCaptureVideoResults : GameStateCaptureVideoBase
{
    [SerializeField]
    GameEvent onSaveProjectEvent;
    [SerializeField]
    GameEvent onDiscardProjectEvent;

    public override void OnEnterImpl()
    {
        // Runs before base.OnEnterImpl; with no clips, nothing is marked.
        if (videoData != null && videoData.clips != null && videoData.clips.Count > 0)
        {
            //The first clip is marked as the beggining
            videoData.clips[0].is_enter = true;
            videoData.clips[0].connections_in = "000";

            //The last clip is marked as the end
            videoData.clips[videoData.clips.Count - 1].is_exit = true;
            videoData.clips[videoData.clips.Count - 1].connections_out = "000";
        }

        base.OnEnterImpl();

        if (onSaveProjectEvent != null)
        {
            onSaveProjectEvent.AddListener(this);
        }
        if (onDiscardProjectEvent != null)
        {
            onDiscardProjectEvent.AddListener(this);
        }

        videoData.capturePhase = CapturePhaseMode.CaptureResults;

        int scoreItem = 0;
        int itemsWithTrend = 0;

        // Every selected item has its video count raised, but trend investigation only counts for
        // Gaming screenplays.
        DataManager.get.db.ScreenplayDiscovery.IncrementNumVideos(videoData.screenplaySelected, videoData.video.score);
        foreach (DB.Inventory i in videoData.selectedItems)
        {
            DataManager.get.db.ItemUseData.Get(i.id_item).num_videos++;

            if (videoData.screenplaySelected.channelMode == ChannelMode.Gaming)
            {
                foreach (TrendName trendName in i.item.Trends)
                {
                    if (trendName != TrendName.None)
                    {
                        DB.TrendInvestigation trendInvestigation = DataManager.get.db.TrendInvestigation.GetByTrend(trendName);

                        if (trendInvestigation != null)
                        {
                            // scoreItem keeps the best value across all item trends: a Master
                            // trend sets 5, otherwise the value is the level index minus one plus
                            // the progress toward the next level. For example, level 2 with value
                            // 150 between thresholds 100 and 200 gives 0.5 + 1 = 1.5, floored to 1
                            // if that beats the current best.
                            float finalValue = 0f;
                            if (trendInvestigation.level == TrendInvestigationLevel.Master)
                                scoreItem = 5;
                            else
                            {
                                DB.TrendInvestigationLevels currentLevel = DataManager.get.db.TrendInvestigationLevels.GetByID(trendInvestigation.level);
                                TrendInvestigationLevel newLevel = trendInvestigation.level + 1;
                                DB.TrendInvestigationLevels newLevelData = DataManager.get.db.TrendInvestigationLevels.GetByID(newLevel);
                                float diff = (trendInvestigation.current_value - currentLevel.value + 0f) / (newLevelData.value - currentLevel.value + 0f);
                                finalValue = diff + ((int)trendInvestigation.level - 1);
                                if (finalValue > scoreItem)
                                    scoreItem = Mathf.FloorToInt(finalValue);
                            }

                            // Each trend with an investigation record receives the recording score
                            // and adds one to itemsWithTrend, so an item with two such trends
                            // counts twice.
                            trendInvestigation.AddScore(videoData.video.score_recording);
                            ++itemsWithTrend;
                        }
                    }
                }
            }
        }

        videoData.video.SetScoreItem(scoreItem, itemsWithTrend);
        NorsatixController.Instance.StartCoroutine(cPrepareScene());
    }

    System.Collections.IEnumerator cPrepareScene()
    {
        ShowUIDron(null);

        yield return null;
    }

    public override void OnExitImpl()
    {
        base.OnExitImpl();

        if (onSaveProjectEvent != null)
        {
            onSaveProjectEvent.RemoveListener(this);
        }
        if (onDiscardProjectEvent != null)
        {
            onDiscardProjectEvent.RemoveListener(this);
        }
    }

    private void OnAccept()
    {
        // Saving marks the video's trends as used for the day and stores the video.
        DataManager.get.trends.UsedDailyTrends(videoData.trends);
        videoData.capturePhase = CapturePhaseMode.CaptureResults;
        videoData.Save();

        // When the player is anchored at the workbench PC, USB items in the workbench computer
        // inventory are consumed, except those unlocked through a mission.
        if ((PlayerManager.get.CharacterBase != null)
            && PlayerManager.get.CharacterBase.isAnchored
            && PlayerManager.get.CharacterBase.IsOnAnchor(eAnchorsType.WorkbenchPC.ToString()))
        {
            List<DB.Inventory> listUsbs = DataManager.get.inventory.GetInventoryByType(InventorySpace.WorkbenchComputer, InventoryItemType.USB);
            if (listUsbs.Count > 0)
            {
                foreach (DB.Inventory i in listUsbs)
                {
                    DB.ItemData item = DataManager.get.db.ItemData.GetByID(i.id_item);
                    if ((item != null) && (item.unlock != UnlockType.Mission))
                    {
                        DataManager.get.inventory.RemoveItem(i);
                    }
                }
            }
        }
        GameStateManager.get.ChangeGameState("GameStateIdle");
    }

    public override void OnBroadcast(GameEventData data)
    {
        base.OnBroadcast(data);

        // Save goes through OnAccept, while discard returns to idle without saving.
        if (data.GetEvent() == onSaveProjectEvent)
        {
            OnAccept();
        }
        else if (data.GetEvent() == onDiscardProjectEvent)
            GameStateManager.get.ChangeGameState("GameStateIdle");
    }
}
