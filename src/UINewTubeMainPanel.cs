/*
 * Holds the main tab's video list and channel stats box; only InitVideoList does work, passing the
 * call to the list's Init.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UINewTubeMainPanel : MonoBehaviour
{
    public UINewtubeVideoList videoList;
    public UINewtubeChannel statsBox;

    public void InitVideoList()
    {
        videoList.Init();
    }

    public void EditChannelName()
    {
        
    }

    public void Back()
    {
        
    }
}
