/*
 * Scriptable data asset naming the ItemActions whose menu a contextual menu screen opens; its
 * game-data load does nothing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "UI/Data/ContextualMenu")]
public class UIContextualMenuData : UIGenericData
{
    public ItemActions GameActionMenuItem;

    public override void LoadGameData(DB.DAO db)
    {
        
    }
}
