/*
 * Fills the player's channel card from the DataManager's channel: name field, follower, view,
 * video and money counts, the ranking shown out of 100, and the owner icon. Edited names are
 * written back through ChangeChannelName, which the screen calls after editing.
 */
using System.Security.Cryptography;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.InputSystem.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using MelroTia.UI;

public class UINewtubeChannel : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField InputTextName;
    [SerializeField]
    private TextMeshProUGUI subs;
    [SerializeField]
    private TextMeshProUGUI views;
    [SerializeField]
    private TextMeshProUGUI videos;
    [SerializeField]
    private TextMeshProUGUI money;
    [SerializeField]
    private TextMeshProUGUI rank;
    [SerializeField]
    private Image editImage;
    [SerializeField]
    private Image Icon;
    /// <summary>
    /// Reset in OnDisable, so Init refreshes the card once for each enable rather than once for the
    /// object's lifetime.
    /// </summary>
    private bool active = false;

    private void OnEnable()
    {
        if (!active)
        {
            Init();
            active = true;
        }
    }

    private void OnDisable()
    {
        active = false;
    }

    private void Init()
    {
        var channel = ManagerSingleton<DataManager>.get.utubeChannel;
        InputTextName.text = channel.name;
        subs.text = LocaleManager.formatNumber(channel.followers);
        views.text = LocaleManager.formatNumber(channel.views);
        videos.text = LocaleManager.formatNumber(channel.num_videos);
        money.text = LocaleManager.formatNumber(channel.money, 0);
        rank.text = channel.ranking.ToString() + "/100";
        // The owner icon is requested only when an owner is set; otherwise Icon keeps its current
        // sprite.
        if(channel.owner != YoutuberID.None)
        {
            ManagerSingleton<IconsManager>.get.GetYoutuberIcon(channel.owner, Icon, channel.id);
        }

        // Console platforms hide the edit image.
        if (Application.isConsolePlatform)
        {
            editImage.gameObject.SetActive(false);
        }
    }

    public TMP_InputField GetInputText()
    {
        return InputTextName;
    }

    /// <summary>
    /// Text that is empty after LocaleManager.TrimString puts the stored name back in the field
    /// without saving anything. A non-empty name is stored on the channel, and one exact name also
    /// marks the save as cheated.
    /// </summary>
    public void ChangeChannelName()
    {
        string text = LocaleManager.TrimString(InputTextName.text);
        DB.Channel channel = ManagerSingleton<DataManager>.get.utubeChannel;
        if (text != null && text.Length > 0)
        {
            channel.name = text;
            if (channel.name == "FOSTERIANOS")
            {
                ManagerSingleton<DataManager>.get.saveGame.cheated = true;
            }
        }
        else
        {
            InputTextName.text = channel.name;
        }
    }
}
