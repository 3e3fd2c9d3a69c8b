/*
 * Workbench for audio post-production. When the player applies a finished edit, the video is
 * marked as having post-produced audio and goes back to the Project state. It receives audio stars
 * on score_recording, and a random number of points is spread over its clips. After the completion
 * animation, the project selection state opens again.
 */
using UnityEngine;
using DB;

public class WorkbenchEditAudioProgress : WorkbenchEditProgress
{
    public override void Init(int idInv)
    {
        // Set before base.Init, because Interact reads it to choose the selection state.
        gameStateSelectProject = "GameStateWorkEditAudio";
        base.Init(idInv);
    }
    protected override void EnterApplyState()
    {
        ApplyToVideo();
        Unsetup();
        // Unsetup has already cleared IsActive, so Interact in the callback takes the not-active
        // branch and reopens project selection.
        StartCoroutine(DelayCompleteAudio(() =>
        {
            gameStateSelectProject = "GameStateWorkEditAudio";
            Interact();
        }));
    }

    protected override void ApplyToVideo()
    {
        DAO DAO;
        Video video = this.video;
        if (video != null)
        {
            video.audio_postproduced = true;
            DAO = ManagerSingleton<DataManager>.get.db;

            // Frees the video from this workbench.
            video.id_edit_work = -1;
            video.state = VideoPublishState.Project;

            int minPoints = DAO.GameBalance.EditAudioMinPoints.value;
            int maxPoints = DAO.GameBalance.EditAudioMaxPoints.value;
            video.LoadClips(DAO);

            // Random.Range with ints excludes the maximum, so the +1 makes it inclusive: a minimum
            // of 2 and a maximum of 4 give 2, 3 or 4.
            int audioPoints = UnityEngine.Random.Range(minPoints, maxPoints + 1);

            PoolValues<VideoClip> videosPool = new PoolValues<VideoClip>(null);

            video.num_audio_stars = (int)ManagerSingleton<DataManager>.get.WorkbenchTrees.GetAudioStars(1);
            // Capped at 5: a score of 3 with 1 star becomes 4, and a score of 5 with 2 stars stays
            // 5.
            video.score_recording = Mathf.Clamp(video.score_recording + video.num_audio_stars, video.score_recording, 5);

            foreach (VideoClip clip in video.videoClips)
            {
                videosPool.AddValue(clip, 0, 3);
            }

            // Each clip taken from the pool gains one score point and is marked post-produced,
            // until the points run out or the pool is empty.
            while (audioPoints > 0 && videosPool.HasMoreValues)
            {
                VideoClip clip = videosPool.GetValue();
                if (clip != null)
                {
                    clip.score++;
                    clip.audio_postproduced = true;
                    audioPoints--;
                }
            }
        }
    }
}
