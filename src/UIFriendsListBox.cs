/*
 * Shows one contact in the friend list through the required UITemplateInfoNPC. Unknown contacts
 * get dedicated normal and hover sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

[RequireComponent(typeof(UITemplateInfoNPC))]
public class UIFriendsListBox : MonoBehaviour
{
    public DB.Youtuber youtuber;
    UITemplateInfoNPC infoNPC;

    public Sprite unknownContactSprite;
    public Sprite unknownContactHoverSprite;

    public UnityEngine.UI.Image hoverImage;
    public void Init(DB.Youtuber _youtuber)
    {
        // Fetched once on first use, then reused.
        if (infoNPC == null)
        {
            infoNPC = GetComponent<UITemplateInfoNPC>();
        }

        youtuber = _youtuber;
        infoNPC.Init(youtuber);

        // Only Unknown contacts get the sprite swap. Other levels keep the sprites they already
        // have.
        if (_youtuber.relation_level == SocialRelationLevel.Unknown)
        {
            GetComponent<Image>().sprite = unknownContactSprite;
            hoverImage.sprite = unknownContactHoverSprite;
        }
    }

    /// <summary>
    /// Always applies the unknown sprites, whatever the youtuber's relation level.
    /// </summary>
    public void InitKatziaUnknown(DB.Youtuber _youtuber)
    {
        if (infoNPC == null)
        {
            infoNPC = GetComponent<UITemplateInfoNPC>();
        }

        youtuber = _youtuber;
        infoNPC.Init(youtuber);
        GetComponent<Image>().sprite = unknownContactSprite;
        hoverImage.sprite = unknownContactHoverSprite;
    }
}
