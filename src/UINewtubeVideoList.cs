/*
 * Builds the list of video rows once, then lets the screen select the first row. Init picks either
 * every published or ended video newest first, or only non-deleted ones oldest first. A coroutine
 * instantiates one row per frame and marks the first as the screen's first selection. Rows call
 * back into HideAllVideoInfo so that only one info panel is open with a pointer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UINewtubeVideoList : MonoBehaviour
{
    [SerializeField] UINewtubeVideo UINewtubeVideoPref;
    [SerializeField] Transform videosParent;
    [SerializeField] TextMeshProUGUI noVideoText;
    [SerializeField] bool allVideos;

    /// <summary>
    /// Distinguishes the first enable, which only hides the empty-list text, from later ones, which
    /// restore selection to the first row.
    /// </summary>
    bool active = false;
    List<UINewtubeVideo> MyVideos;
    /// <summary>
    /// Set right after the query, before the rows exist, because rows are created over later
    /// frames.
    /// </summary>
    public int NumVideos;

    private void OnEnable()
    {
        if (!active)
        {
            if (noVideoText != null)
            {
                noVideoText.gameObject.SetActive(false);
            }
            active = true;
        }
        else
        {
            ManagerSingleton<UIManager>.instance.currentScreen.SetFirstSelected(GetFirstVideo());
        }
    }

    public void Init()
    {
        // Runs only once; later calls keep the rows already built.
        if (MyVideos == null)
        {
            MyVideos = new List<UINewtubeVideo>();
            List<DB.Video> allVideos = null;

            if (this.allVideos)
            {
                // The all-videos mode also lists deleted videos, sorted by descending publish
                // time.
                allVideos = ManagerSingleton<DataManager>.instance.db.Video.FillData(v => v.state == VideoPublishState.Published || v.state == VideoPublishState.Ended, (a, b) => b.publish_time.CompareTo(a.publish_time));
            }
            else
            {
                allVideos = ManagerSingleton<DataManager>.instance.db.Video.FillData(v => !v.is_deleted && (v.state == VideoPublishState.Published || v.state == VideoPublishState.Ended), (a, b) => a.publish_time.CompareTo(b.publish_time));
            }
            NumVideos = allVideos.Count();
            StartCoroutine(LoadVideos(allVideos));
        }
    }

    IEnumerator LoadVideos(List<DB.Video> videos)
    {
        int numVideos = videos.Count;

        for (int i = 0; i < numVideos; i++)
        {
            UINewtubeVideo uiVideo = Instantiate(UINewtubeVideoPref, videosParent);
            uiVideo.InitNewTube(videos[i], this, allVideos);
            MyVideos.Add(uiVideo);

            if (i == 0)
            {
                ManagerSingleton<UIManager>.instance.currentScreen.SetFirstSelected(uiVideo.gameObject);
            }

            // Spreads instantiation over frames, one row each, so long lists don't stall a single
            // frame.
            yield return null;
        }

        // The empty text appears only after loading, when the query returned no videos.
        if (MyVideos.Count == 0 && noVideoText != null)
        {
            noVideoText.gameObject.SetActive(true);
        }
    }

    public GameObject GetFirstVideo()
    {
        if (MyVideos != null && MyVideos.Count > 0)
        {
            return MyVideos[0].gameObject;
        }
        return null;
    }

    public void HideAllVideoInfo()
    {
        // Does nothing while a controller is active, matching the controller branch of
        // UINewtubeVideo.OnClicked.
        if (ManagerSingleton<InputManager>.instance == null || !ManagerSingleton<InputManager>.instance.ControllerActive)
        {
            if (MyVideos != null)
            {
                for (int i = 0; i < MyVideos.Count; i++)
                {
                    MyVideos[i].OnExited();
                }
            }
        }
    }
}
