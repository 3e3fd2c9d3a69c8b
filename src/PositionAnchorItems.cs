/*
 * Base for displays that put item cosmetics on a fixed array of anchor transforms, filling them in
 * order. Start calls the virtual Init, which creates the list, so DestroyItems and LoadItem need
 * Start to have run first. ShowItem instantiates the item, moves its AnchorCosmetic onto the
 * anchor under the item id's name, and then destroys the instantiated item object.
 */
using DB;
using System.Collections.Generic;
using UnityEngine;

public abstract class PositionAnchorItems : MonoBehaviour
{
    [SerializeField] protected Transform[] anchors;

    protected List<GameObject> itemsCosmetics;

    void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        itemsCosmetics = new List<GameObject>();
    }

    public void DestroyItems()
    {
        for (int i = 0; i < itemsCosmetics.Count; i++)
        {
            if (itemsCosmetics[i] != null)
            {
                GameObject.Destroy(itemsCosmetics[i]);
            }
        }
        itemsCosmetics.Clear();
    }

    public void LoadItem(Inventory inv)
    {
        if (inv != null && anchors != null)
        {
            if (inv.item != null)
            {
                ShowItem(inv.item);
            }
            else
            {
                // If the entry's item is not loaded yet, ShowItem is passed to its LoadItem as the
                // callback.
                inv.LoadItem(ShowItem );
            }
        }
    }

    protected void ShowItem(Item itemPref)
    {
        // The next free slot is the current count. Example: with 2 cosmetics shown, the item goes
        // to anchors[2]. Once every anchor is used, further items are ignored.
        if (itemPref != null && itemsCosmetics.Count < anchors.Length)
        {
            Transform anchor = anchors[itemsCosmetics.Count];
            if (anchor != null)
            {
                Item i = Object.Instantiate(itemPref, anchor);
                Transform t = i.AnchorCosmetic;
                if (t)
                {
                    t.name = i.id.ToString();
                    t.SetParent(anchor);
                    itemsCosmetics.Add(t.gameObject);
                    GameObject.Destroy(i.gameObject);
                }
            }
        }
    }
}
