/*
 * Shows a quest reward's localised name at once and its icon once the item prefab has loaded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestsRewardBoxItem : MonoBehaviour
{
    [SerializeField] Image m_icon;
    [SerializeField] TextMeshProUGUI m_description;

    public void SetValue(ItemID itemid)
    {
        m_description.text = itemid.Locale;
        // Clears the old icon so a reused row shows no stale sprite while loading.
        m_icon.sprite = null;
        DB.Inventory.LoadItemPrefab(itemid, (item) =>
        {
            // Unity's null check also catches an Image destroyed before the async load ended.
            if (item != null && m_icon != null)
            {
                m_icon.sprite = item.icon;
            }
        });
    }
}
