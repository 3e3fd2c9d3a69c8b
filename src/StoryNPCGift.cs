using System;
using DB;
using UnityEngine;

/// <summary>
/// Trigger the gifting in the NPC, this is attached to the NPC.
/// </summary>
[RequireComponent(typeof(StoryNPCController))]
public class StoryNPCGift : MonoBehaviour
{
    [Serializable]
    private class GiftData
    {
        public GiftLevel Level;
        public ValidItemsFilter ValidItems;
    }

    [SerializeField]
    private GiftData[] _gifts = new GiftData[0];

    public void Init()
    {
    }

    private bool IsEventGift(ItemID gift)
    {
        return (ManagerSingleton<TimeManager>.Instance.IsSantJordi() || ManagerSingleton<TimeManager>.Instance.IsSantValentine()) && ManagerSingleton<NPCManager>.Instance.eventGifts.Contains(gift);
    }

    /// <summary>
    /// Gets the gift level of a specific YouTuber towards a specific item.
    /// </summary>
    public GiftLevel GetGiftLevel(YoutuberID youtuberID, ItemID gift)
    {
        if(IsEventGift(gift))
        {
            return GiftLevel.Event;
        }

        foreach (GiftData giftData in _gifts)
        {
            if (giftData.ValidItems.IsValid(gift))
            {
                ManagerSingleton<DataManager>.Instance.db.YoutubersGift.DiscoverGift(youtuberID, gift, giftData.Level);
                return giftData.Level;
            }
        }

        return GiftLevel.Neutral;
    }
}
