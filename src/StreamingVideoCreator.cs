/*
 * Records stream footage into a VideoCreationData and scores the finished video. CreateVideo must
 * run first: it stores and starts data and spawns a disabled capture camera, and the other methods
 * rely on both. Each CaptureClip asks data for a clip and starts a coroutine on NorsatixController
 * that renders three frames into that clip. Save turns the clip scores and item trend progress
 * into star ratings. DestroyCaptureCamera, also called on destroy, stops the latest coroutine and
 * frees the camera and the GPU textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;

public class StreamingVideoCreator : MonoBehaviour
{
    [HideInInspector]
    public VideoCreationData data;
    [SerializeField]
    private Camera captureCameraPrefab;
    private Camera captureCamera;
    private Coroutine saveCoroutine;
    /// <summary>
    /// captureRT and captureTexture mirror the coroutine's locals, so DestroyCaptureCamera can
    /// release them if the coroutine is stopped midway. They track only the most recent capture.
    /// </summary>
    private RenderTexture captureRT;
    private Texture2D captureTexture;

    private void OnDestroy()
    {
        DestroyCaptureCamera();
    }

    public void CreateVideo(VideoCreationData videoData)
    {
        data = videoData;
        data.StartVideo();
        captureCamera = Instantiate(captureCameraPrefab);
        captureCamera.enabled = false;
    }
    public void SetVideoItems(List<DB.Inventory> items)
    {
        data.selectedItems = items;
    }
    public void AddTrend(TrendName trend)
    {
        data.AddTrend(trend);
    }
    public void AddTrends(List<TrendName> trends)
    {
        data.AddTrends(trends);
    }
    public void CaptureClip(int score, bool isEnter = false, bool isExit = false)
    {
        if(NorsatixController.Instance != null && data != null)
        {
            DB.VideoClip clip = data.CaptureStreamingClip(score, isEnter, isExit);
            // Only the latest coroutine handle is kept, so a second call replaces the handle that
            // DestroyCaptureCamera can stop.
            saveCoroutine = NorsatixController.Instance.StartCoroutine(cSaveCapture(clip));
        }
    }
    private IEnumerator cSaveCapture(DB.VideoClip clip)
    {
        RenderTexture rt = new RenderTexture(1024, 512, 32);
        captureRT = rt;
        TextureFormat format = TextureFormat.ARGB32;
        Texture2D myTexture2D = new Texture2D(512, 256, format, true);
        captureTexture = myTexture2D;
        myTexture2D.filterMode = FilterMode.Bilinear;
        if (captureCamera != null)
        {
            for (int i = 0; i < 3; i++)
            {
                // The main camera's culling mask is copied each frame so the capture shows the
                // same layers, with a one-frame wait when that camera exists.
                if(CameraManager.Instance != null && CameraManager.Instance.camera != null)
                {
                    captureCamera.cullingMask = CameraManager.Instance.camera.cullingMask;
                    yield return null;
                }
                captureCamera.targetTexture = rt;
                captureCamera.enabled = true;

                captureCamera.Render();

                yield return null;
                //Set the render texture active
                RenderTexture.active = rt;

                // Copies, from the active render texture, a 512×256 block starting at (384, 128),
                // covering x 384–895 and y 128–383 of the 1024×512 render.
                myTexture2D.ReadPixels(new Rect(384, 128, 512, 256), 0, 0);
                myTexture2D.Apply();

                yield return null;


                clip.AddLoadedImage(i, myTexture2D);

                //Clean
                captureCamera.enabled = false;
                captureCamera.targetTexture = null;
                RenderTexture.active = null;

                yield return Yielder.Seconds(1.0f / 3.0f, nameof(StreamingVideoCreator));
            }
            // Images are saved only when a capture camera existed; otherwise the clip gets none
            // and the textures are destroyed at once.
            clip.SaveAllImages();
        }
        Destroy(rt);
        Destroy(myTexture2D);
        captureRT = null;
        captureTexture = null;
    }
    public void DestroyCaptureCamera()
    {
        if(captureCamera != null)
        {
            Destroy(captureCamera.gameObject);
            captureCamera = null;
        }
        if(saveCoroutine != null && NorsatixController.Instance != null)
        {
            NorsatixController.Instance.StopCoroutine(saveCoroutine);
        }
        if (captureRT != null)
        {
            if (RenderTexture.active == captureRT)
            {
                RenderTexture.active = null;
            }
            Destroy(captureRT);
            captureRT = null;
        }
        if (captureTexture != null)
        {
            Destroy(captureTexture);
            captureTexture = null;
        }
    }

    public void Save()
    {
        if (data != null)
        {
            data.video.screenplay = data.screenplaySelected.name;
            int total = 0;
            data.clips.ForEach(c => total += c.score);
            // With no clips, neither the recording score nor the item score is set, but data.Save
            // still runs.
            if (data.clips.Count > 0)
            {
                // Integer average of the clip scores, clamped to 0–5: scores 5, 5 and 4 give 14 /
                // 3 = 4.
                data.video.score_recording = Mathf.Clamp(total / data.clips.Count, 0, 5);

                //Bonus de estrellas
                data.video.score_recording = (int)ManagerSingleton<DataManager>.Instance.WorkbenchTrees.GetMinStarsBonus(data.video.score_recording, data.screenplaySelected);

                int itemScore = 0;

                // Calcular estrellas de Items
                int numItems = 0;

                
                if (data.screenplaySelected.channelMode == ChannelMode.Gaming)
                {
                    foreach (var item in data.selectedItems)
                    {
                        ManagerSingleton<DataManager>.Instance.db.ItemUseData.Get(item.id_item).num_videos++;
                        foreach (var trend in item.item.Trends)
                        {
                            if (trend != TrendName.None)
                            {

                                var trendData = ManagerSingleton<DataManager>.Instance.db.TrendInvestigation.GetByTrend(trend);

                                if (trendData != null)
                                {
                                    if (trendData.level == TrendInvestigationLevel.Master)
                                    {
                                        itemScore = 5;
                                    }
                                    else
                                    {
                                        var actual = ManagerSingleton<DataManager>.Instance.db.TrendInvestigationLevels.GetByID(trendData.level);
                                        var next = ManagerSingleton<DataManager>.Instance.db.TrendInvestigationLevels.GetByID(trendData.level + 1);

                                        // Progress between the current and next level thresholds,
                                        // plus the level number minus one. At level 2 with
                                        // thresholds 100 and 200 and a value of 150, this gives
                                        // 0.5 + 1 = 1.5, floored to 1. The highest value across
                                        // trends wins, and a Master trend sets 5.
                                        float value = (trendData.current_value - actual.value + 0.0f) / (next.value - actual.value + 0.0f);

                                        value += ((int)trendData.level - 1);
                                        if (value > itemScore)
                                        {
                                            itemScore = Mathf.FloorToInt(value);
                                        }
                                    }

                                    trendData.AddScore(data.video.score_recording);
                                    // Counts matched trends, not items, so an item with two
                                    // investigated trends adds two.
                                    numItems++;
                                }
                            }
                        }
                    }
                }
                // Outside Gaming mode this records an item score of 0 from 0 items.
                data.video.SetScoreItem(itemScore, numItems);
            }

            data.Save();
        }
        else
        {
            Debug.LogError("data<VideoCreationData> is null so nothing can be saved");
        }
    }
    public void NullifyData()
    {
        this.data = null;
    }
}
