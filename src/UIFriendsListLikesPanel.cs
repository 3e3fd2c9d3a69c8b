/*
 * Fills four fixed rows of gift slots, one row per gift level, with the gifts a given youtuber has
 * been discovered to react to. Init stores the youtuber and resets every slot in all four arrays.
 * It then walks the gift records in m_data and hands each discovered record for that youtuber to
 * SetGiftInfo. SetGiftInfo drops the gift into the first empty slot of the row for its level. The
 * slots must be reset first, because placement depends on IsBoxEmpty.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

public class UIFriendsListLikesPanel : MonoBehaviour
{
    Youtuber youtuber;

    [Header("UIButtonBase Prefab")]
    [SerializeField] private UIFriendListItemLike uiFriendListItemLike;

    [Header("Gifts' Arrays")]
    [SerializeField] private UIFriendListItemLike[] awesomeGifts;
    [SerializeField] private UIFriendListItemLike[] likeGifts;
    [SerializeField] private UIFriendListItemLike[] dislikeGifts;
    [SerializeField] private UIFriendListItemLike[] detestGifts;

    [Header("Anchors")]
    [SerializeField] private Transform AwesomeAnchor;
    [SerializeField] private Transform LikeAnchor;
    [SerializeField] private Transform DislikeAnchor;
    [SerializeField] private Transform DetestAnchor;

    [Header("Data")]    
    [SerializeField] private UIFriendListData m_data;

    private Dictionary<string, UIFriendListItemLike> instantiatedButtons = new Dictionary<string, UIFriendListItemLike>();

    /// <summary>
    /// Each call starts from empty slots, so gifts from a previous youtuber do not remain. Records
    /// are placed in the order they appear in m_data, and that order decides which slot each gift
    /// takes.
    /// </summary>
    public void Init(Youtuber _youtuber)
    {
        youtuber = _youtuber;

        ClearBoxes();

        foreach(var yg in m_data.youtuberGiftElements)
        {
            // Undiscovered gifts are skipped even when a slot for their level is free.
            if(yg.id_youtuber == youtuber.id && yg.discovered == true)
            {
                SetGiftInfo(yg);
            }
        }
    }

    /// <summary>
    /// Finds the first slot in the gift's level array whose IsBoxEmpty is true. If every slot of
    /// that level is already filled, the gift is not shown. For example, with three awesome slots,
    /// a fourth discovered awesome gift appears nowhere. Levels other than the four cases do
    /// nothing.
    /// </summary>
    private void SetGiftInfo(YoutubersGift gift)
    {
        GiftLevel level = gift.level;

        switch(level)
        {
            case GiftLevel.Awesome:
                for(int i = 0; i < awesomeGifts.Length; i++)
                {
                    if(awesomeGifts[i].IsBoxEmpty())
                    {                      
                        awesomeGifts[i].Init(gift.item);
                        // This break stops after one slot, so a gift fills exactly one box. The
                        // break after the loop then leaves the switch.
                        break;
                    }
                }
                break;
            case GiftLevel.Like:
                for(int i = 0; i < likeGifts.Length; i++)
                {
                    if (likeGifts[i].IsBoxEmpty())
                    {                        
                        likeGifts[i].Init(gift.item);
                        break;
                    }
                }
                break;
            case GiftLevel.Dislike:
                for (int i = 0; i < dislikeGifts.Length; i++)
                {
                    if (dislikeGifts[i].IsBoxEmpty())
                    {                        
                        dislikeGifts[i].Init(gift.item);
                        break;
                    }
                }
                break;
            case GiftLevel.Detest:
                for (int i = 0; i < detestGifts.Length; i++)
                {
                    if (detestGifts[i].IsBoxEmpty())
                    {                        
                        detestGifts[i].Init(gift.item);
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Resets every slot in all four arrays so that IsBoxEmpty reports them free for the next round
    /// of SetGiftInfo calls.
    /// </summary>
    private void ClearBoxes()
    {
        for(int i=0; i< awesomeGifts.Length; i++)
        {
            awesomeGifts[i].ResetBox();
        }
        for (int i = 0; i < likeGifts.Length; i++)
        {
            likeGifts[i].ResetBox();
        }
        for (int i = 0; i < dislikeGifts.Length; i++)
        {
            dislikeGifts[i].ResetBox();
        }
        for (int i = 0; i < detestGifts.Length; i++)
        {
            detestGifts[i].ResetBox();
        }
    }
}
