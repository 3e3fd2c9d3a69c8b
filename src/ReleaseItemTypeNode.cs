/*
 * Graph variable node that finds the first item of a chosen type whose release date falls in a
 * window around the current game day.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Items/Release Item")]
public class ReleaseItemTypeNode : BaseVariableNode
{   
    public DB.ItemData itemData;
    public InventoryItemType itemType;

    [Header("(0, 0) Release today")]
    [Header("(1, -1) next, (-1, 1) prev day")]
    [Header("(1, 1) prev, today and next")]
    public int prevDaysValidToRelease = 0;
    public int nextDaysValidToRelease = 0;

    public override object GetValue(NodePort port)
    {
        if(port.IsOutput)
        {   
            // The current day is the whole part of the TimeManager value, matched against item
            // release dates.
            float today = Mathf.Floor(ManagerSingleton<TimeManager>.get.Time.Value);
            // Matches when release minus prev is no later than today and release plus next is no
            // earlier. With release day 10, (0,0) matches only day 10; (1,-1) matches only day 9,
            // the day before release; (1,1) matches days 9 to 11.
            var listItems = ManagerSingleton<DataManager>
                .get
                .db.ItemData.FillData(
                    item =>
                        item.type == itemType &&
                        (item.ReleaseDate.Value - prevDaysValidToRelease <= today) &&
                        (item.ReleaseDate.Value + nextDaysValidToRelease >= today)
                );
            
            // Returns only the first match in the order the table produces; with no match, the
            // result is null.
            if(listItems.Count > 0){
                return listItems[0];
            }
            
        }
        
        return null;
    }
}
