/*
 * Dresses a mannequin with a random outfit drawn from catalogue entries and reports when every
 * part has loaded. Setup shuffles the entries, keeps the first in-stock item found for each
 * mannequin body part type, and chooses between a dress and a torso-plus-legs pair. It then asks
 * the customizer to load each chosen part. OnPartLoaded removes the default pieces that a loaded
 * part replaces and counts down, calling the completion callback at zero, or at once if nothing
 * was chosen. The pose is applied after loading starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class MannequinController : MonoBehaviour
{
    [SerializeField]
    private PlayerCustomizer customizer;
    [SerializeField]
    private Renderer skinRend;
    [SerializeField]
    private GameObject originalTorso;
    [SerializeField]
    private GameObject originalLegs;
    [SerializeField]
    private GameObject originalShoes;

    [SerializeField]
    private Animator animator;

    private Action _onComplete;
    private int _bodyPartsAmount;

    public void Setup(List<CatalogueItem> catalogueItems, string animationPoseName, ESex sex, Action onComplete)
    {
        _onComplete = onComplete;

        const string none = "none";
        ItemID tryDress = null;
        ItemID tryTorso = null;
        ItemID tryLegs = null;

        this.customizer.ApplySkinRend(this.skinRend);

        // Entry order decides which item wins each body part, so shuffling randomizes the outfit;
        // the caller's list is reordered in place.
        catalogueItems.Shuffle();

        List<InventoryItemType> outfitParts = BodyPart.MannequinParts.ToList();
        List<ItemID> parts = new List<ItemID>();

        foreach (CatalogueItem catalogueItem in catalogueItems)
        {
            // Only entries with exactly zero stock are skipped.
            if (catalogueItem.Stock == 0) continue;

            foreach (ItemID itemID in catalogueItem.Items)
            {
                string item = itemID.ToString();

                // Item IDs whose text contains "none" are skipped.
                if (item.Contains(none)) continue;

                var data = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(item);

                if (data == null) continue;

                // Removing the type from outfitParts after its first match keeps only one item per
                // type, because later items of that type fail the IndexOf check.
                int index = outfitParts.IndexOf(data.type);

                if (index <= -1) continue;

                outfitParts.RemoveAt(index);

                if (data.type == InventoryItemType.Torso)
                {
                    tryTorso = itemID;
                }
                else if (data.type == InventoryItemType.Legs)
                {
                    tryLegs = itemID;
                }
                else if (data.type == InventoryItemType.Dress)
                {
                    tryDress = itemID;
                }
                else
                {
                    parts.Add(itemID);
                }
            }
        }

        // If a dress exists and the torso/legs pair is incomplete, the dress is used. Without a
        // dress, whichever of torso and legs exist are used. With a dress and both pieces, a
        // random draw picks one option. For example, a dress plus only a torso gives the dress
        // alone.
        if (tryDress != null && (tryTorso == null || tryLegs == null))
        {
            parts.Add(tryDress);
        }
        else if (tryDress == null)
        {
            if (tryTorso != null)
            {
                parts.Add(tryTorso);
            }

            if (tryLegs != null)
            {
                parts.Add(tryLegs);
            }
        }
        else if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f
          && tryDress != null)
        {
            parts.Add(tryDress);
        }
        else
        {
            if (tryTorso != null)
            {
                parts.Add(tryTorso);
            }

            if (tryLegs != null)
            {
                parts.Add(tryLegs);
            }
        }

        if (parts == null || parts.Count <= 0)
        {
            _onComplete?.Invoke();
        }
        else
        {
            // The count is set before any load starts, so callbacks count down from the full
            // total.
            _bodyPartsAmount = parts.Count;

            foreach (var id in parts)
            {
                this.customizer.LoadBodyPart(id, -1, OnPartLoaded, false);
            }
        }

        SetPose(animationPoseName);
    }

    /// <summary>
    /// Runs once per requested part, even when the load yields null, so the countdown can still
    /// reach zero.
    /// </summary>
    private void OnPartLoaded(Item bodyPart)
    {
        if (bodyPart != null)
        {
            switch (bodyPart.itemType)
            {
                case InventoryItemType.Legs:
                    if (this.originalLegs)
                        Destroy(this.originalLegs);
                    break;
                case InventoryItemType.Torso:
                    if (this.originalTorso)
                        Destroy(this.originalTorso);
                    break;
                case InventoryItemType.Shoes:
                    if (this.originalShoes)
                        Destroy(this.originalShoes);
                    break;
                // A dress covers both torso and legs, so both default pieces are destroyed.
                case InventoryItemType.Dress:
                    if (this.originalTorso)
                        Destroy(this.originalTorso);

                    if (this.originalLegs)
                        Destroy(this.originalLegs);

                    break;
            }
        }

        _bodyPartsAmount--;

        if (_bodyPartsAmount == 0)
        {
            _onComplete?.Invoke();
        }
    }

    private void SetPose(string animationPoseName)
    {
        if (!string.IsNullOrEmpty(animationPoseName))
        {
            this.animator.Play(animationPoseName);
        }
    }
}
