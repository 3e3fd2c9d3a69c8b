/*
 * Fills the friend list screen data with the player's contacts and the youtuber gift table from
 * DataManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// Chunk: UIGenericScreen data
/// 
/// </summary>
[CreateAssetMenu(menuName = "UI/Data/FriendList")]
public class UIFriendListData : UIGenericData
{
    public List<DB.Youtuber> contacts;
    public List<DB.YoutubersGift> youtuberGiftElements;
    
    public override void LoadGameData(DB.DAO db)
    {
        //Make Friendlist

        contacts = ManagerSingleton<DataManager>.get.relations.GetContactsList();
        // The comparison is reversed (b against a), so contacts are sorted by relation_level from
        // highest to lowest.
        contacts.Sort((DB.Youtuber a, DB.Youtuber b) => b.relation_level.CompareTo(a.relation_level));

        youtuberGiftElements = ManagerSingleton<DataManager>.get.db.YoutubersGift.GetListData();
    }
}
