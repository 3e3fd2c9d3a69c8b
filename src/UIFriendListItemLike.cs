using UnityEngine;
using UnityEngine.UI;

// Setup prefab to show in Friend list screen when the youtuber likes something
public class UIFriendListItemLike : MonoBehaviour
{
    public Image backgroundImage;
    public Image iconImage;
    private bool emptyBox = true;
    public void Init(string itemID)
    {
        DB.Inventory.LoadItemPrefab(itemID, delegate (Item _item)
        {
            if (_item != null && _item.icon != null)
            {
                //Init icon
                iconImage.gameObject.SetActive(true);
                iconImage.sprite = _item.icon;
                //Hide backgorund box
                backgroundImage.enabled = false;
            }
        });

        emptyBox = false;
    }

    public void ResetBox()
    {
        iconImage.gameObject.SetActive(false);
        backgroundImage.enabled = true;
        emptyBox = true;
    }

    //External
    public bool IsBoxEmpty()
    {
        return emptyBox;
    }
}
