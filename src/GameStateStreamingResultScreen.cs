/*
 * Handles the result screen shown after a stream. On entry it reads the last stream's score,
 * places it in one of three bands (at or below the low threshold, at or below the mid threshold,
 * or above), and plays the matching sound and registers the matching engagement action. On exit it
 * marks the stream canceled unless isSaved is true, then broadcasts the end-of-stream event
 * carrying that stream.
 */
using DB;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game States/StreamingResultScreen")]
public class GameStateStreamingResultScreen : GameStateUIGeneric
{
    [SerializeField]
    StreamingEvent OnEndStreamingEvent;
    /// <summary>
    /// Set by other code. While false, the stream is flagged canceled on exit, and nothing in this
    /// class sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool isSaved = false;
    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        Streaming stream = ManagerSingleton<DataManager>.get.streaming.GetLastStreamingInfo();

        if (stream != null)
        {
            // A score exactly equal to a threshold falls into the lower band, e.g. with Low 30 a
            // score of 30 counts as poor.
            if (stream.streamingScore <= ManagerSingleton<DataManager>.get.streaming.LowStreamingScore)
            {
                ManagerSingleton<SoundManager>.get.PlaySound("video_result_bad");
                ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.StreamPoor);
            }
            else if (stream.streamingScore <= ManagerSingleton<DataManager>.get.streaming.MidStreamingScore)
            {
                ManagerSingleton<SoundManager>.get.PlaySound("video_result_normal");
                ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.StreamMid);
            }
            else
            {
                ManagerSingleton<SoundManager>.get.PlaySound("video_result_good");
                ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.StreamHigh);
            }
        }
    }

    public override void OnExitImpl()
    {
        base.OnExitImpl();

        Streaming stream = ManagerSingleton<DataManager>.get.streaming.GetLastStreamingInfo();

        if (stream != null)
        {
            stream.isCanceled = !isSaved;
        }

        // The event is still broadcast when there is no last stream, with a null Streaming in its
        // data.
        if (OnEndStreamingEvent != null)
        {
            OnEndStreamingEvent.data = new StreamingEventData() { Streaming = stream };
            OnEndStreamingEvent.Broadcast();
        }

    }
}
