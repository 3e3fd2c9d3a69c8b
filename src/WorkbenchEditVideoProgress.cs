/*
 * Workbench for video editing. When a finished edit is applied, the video's clips are chosen
 * greedily within the render point budget, the result is written into videoResultData, and the
 * game moves to the publish screen. Clip selection starts from a preferred first clip. After that,
 * it keeps adding the clip that raises the video score most among the clips that still fit the
 * remaining budget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.UI;
using DB;

public class WorkbenchEditVideoProgress : WorkbenchEditProgress
{
    /// <summary>
    /// Result handed to the publish state. SetEditData fills it.
    /// </summary>
    [SerializeField] protected MelroTia.UI.UIVideoResultData videoResultData;
    /// <summary>
    /// Holds the video and its render budget while clips are chosen.
    /// </summary>
    [SerializeField] protected UIVideoEditorData videoEditorData;

    public override void Init(int idInv)
    {
        // Set before base.Init, because Interact reads it.
        gameStateSelectProject = "GameStateWorkEditVideo";
        base.Init(idInv);
    }

    protected override void EnterApplyState()
    {
        ApplyToVideo();
        // When the video has no clips, SetEditData does not run and videoResultData.Video is not
        // reassigned. Unless it already held this video, the game then returns to idle.
        if (video == videoResultData.Video)
        {
            ManagerSingleton<GameStateManager>.get.GetGameState<GameStateVideoEditionResult>("GameStateVideoEditionResult").screenID = MonitorScreenID.VideoPostPro;
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStatePublishVideo");
            ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIGeneric>("GameStatePublishVideo").Data = videoResultData;

            Unsetup();
        }
        else
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }

    protected override void ApplyToVideo()
    {
        if (video != null)
        {
            DAO DAO = ManagerSingleton<DataManager>.get.db;
            video.id_edit_work = -1;
            video.state = VideoPublishState.Project;

            videoEditorData.Video = video;
            // Loads the clips and resets the remaining render points to the full inventory amount.
            videoEditorData.LoadGameData(DAO);
            // A copy, so removing clips during selection leaves video.videoClips unchanged.
            List<VideoClip> notUsedClips = new List<VideoClip>(videoEditorData.Video.videoClips);
            List<VideoClip> usedClips = new List<VideoClip>();
            if (notUsedClips != null && notUsedClips.Count > 0)
            {
                AddFirstClip(notUsedClips, usedClips);

                // Each call adds one clip. The loop ends when no remaining clip fits the budget or
                // none are left.
                while (AddBestClip(notUsedClips, usedClips))
                {
                }
                SetEditData(usedClips, DAO);
            }
        }
    }

    private void SetEditData(List<VideoClip> usedClips, DAO DAO)
    {
        int minPoints = DAO.GameBalance.EditVideoMinPoints.value;
        int maxPoints = DAO.GameBalance.EditVideoMaxPoints.value;
        // The +1 makes the maximum reachable, because Random.Range with ints excludes it.
        int editorScore = UnityEngine.Random.Range(minPoints, maxPoints + 1);

        videoResultData.Video = videoEditorData.Video;
        videoResultData.VideoClips = usedClips;
        videoResultData.Video.UpdateVideoToUploading(Video.GetVideoScore(usedClips, true), usedClips, Video.GetVideoConnectionRate(usedClips), true);
        videoResultData.Video.score_editor += editorScore;
    }

    private void AddFirstClip(List<VideoClip> notUsedClips, List<VideoClip> usedClips)
    {
        int clipsCost = 0;
        // Prefers a clip whose connections_in is "000" and otherwise takes the first clip. That
        // clip is added only if its cost fits the budget. If it does not fit, AddBestClip still
        // picks from all clips.
        VideoClip clip = notUsedClips.Find(c => c.connections_in == "000");

        if(clip == null)
        {
            clip = notUsedClips[0];
        }

        clipsCost = clip.GetRenderPointsCost(ManagerSingleton<DataManager>.get.db);
        if (clipsCost <= videoEditorData.RemainingRenderPoints)
        {
            videoEditorData.SubstractRenderPoints(clipsCost);
            usedClips.Add(clip);
            notUsedClips.Remove(clip);
        }
    }
    private bool AddBestClip(List<VideoClip> notUsedClips, List<VideoClip> usedClips)
    {
        VideoClip nextClip = null;
        int score = -1;
        int clipsCost = -1;
        // Each affordable clip is scored by adding it to usedClips for a moment. The strictly
        // highest score wins, so a tie keeps the earlier clip. Example: with 5 points left, clip A
        // costs 3 and clip B costs 6. B is skipped, A is taken, and 2 points remain.
        for (int i = 0; i < notUsedClips.Count; i++)
        {
            VideoClip currentClip = notUsedClips[i];
            int currentClipCost = currentClip.GetRenderPointsCost(ManagerSingleton<DataManager>.get.db);
            if (currentClipCost <= videoEditorData.RemainingRenderPoints)
            {
                usedClips.Add(currentClip);
                int newScore = Video.GetVideoScore(usedClips, true);
                usedClips.Remove(currentClip);
                if (newScore > score)
                {
                    score = newScore;
                    clipsCost = currentClipCost;
                    nextClip = currentClip;
                }
            }
        }
        if (nextClip != null)
        {
            notUsedClips.Remove(nextClip);
            usedClips.Add(nextClip);
            videoEditorData.SubstractRenderPoints(clipsCost);
            return true;
        }
        return false;
    }
}
