/*
 * Shows one chat message with a sender name and avatar, and toggles its box. SetComment picks a
 * random variant of the message's locale key, and SetName picks name and avatar from the random
 * pool by index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIStreamingChatText : MonoBehaviour
{
    [Header("Texts")]
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private Image avatarImage;
    [SerializeField] private LocaleTextReplacerTMP commentText;
    [SerializeField] private GameObject box;

    private DB.StreamingChatLog comment;

    public void Show()
    {
        box.SetActive(true);
    }

    public void Hide()
    {
        box.SetActive(false);
    }

    /// <summary>
    /// A null log clears the text and is still stored as the current comment.
    /// </summary>
    public void SetComment(DB.StreamingChatLog chatlog)
    {
        comment = chatlog;
        if(chatlog == null)
        {
            commentText.Clear();
            return;
        }
        // Random.Range with ints excludes the upper bound, so with variantes 3 the key gets suffix
        // 1, 2 or 3.
        commentText.SetLocale(chatlog.key + Random.Range(1, chatlog.variantes + 1).ToString());
    }

    public void SetName(int index)
    {
        // Name and avatar use the same index, so they match the same random youtuber.
        nameText.text = ManagerSingleton<DataManager>.instance.db.Youtuber.GetYoutuberName(YoutuberID.Random, index);
        ManagerSingleton<IconsManager>.instance.GetYoutuberIcon(YoutuberID.Random, avatarImage, index);
    }
}
