/*
 * Holds a temporary copy of an item on a character, parented to a pivot object placed at the
 * item's centre. It plays a shrink-away animation, with an optional pooled particle effect, before
 * discarding the copy. CharacterBase.PickItem assigns Item directly, while gifting moves the item
 * supplied by GiftItemGetter onto the receiver's picker and plays the same animation there.
 * Initialize must run before any item is assigned.
 */
using ObjectsPools;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(HooksManager))]
public class CharacterItemsPicker : MonoBehaviour
{
    private Item _thisItem;
    /// <summary>
    /// Supplies the item handed to Receiver in GiftItem; when unset, the receiver's item is set to
    /// null.
    /// </summary>
    public Func<Item> GiftItemGetter;
    private CharacterBase _thisReceiver;    

    public PoolMember PickEffect;
    public Transform AnchorItem;

    private HooksManager _hooks;
    /// <summary>
    /// Assigning a different item destroys the held copy and its pivot. It then builds a pivot at
    /// the item's centre (position plus centre offset, same rotation and world scale) and clones
    /// the item under it at its original world position. The pivot carries the scale, so the
    /// clone's local scale is one and shrinking the pivot shrinks around the centre.
    /// </summary>
    public Item Item
    {
        get => _thisItem;
        set
        {
            if (_thisItem != value)
            {
                if (_thisItem != null)
                {
                    Destroy(_thisItem.gameObject);
                }
                if (AnchorItem != null && AnchorItem.gameObject != null)
                {
                    Destroy(AnchorItem.gameObject);
                    AnchorItem = null;
                }
                if (value != null)
                {
                    AnchorItem = new GameObject("AnchorItem").transform;
                    var vectorToCenter = value.GetCenterOffset();
                    AnchorItem.position = value.transform.position + vectorToCenter;
                    AnchorItem.rotation = value.transform.rotation;
                    AnchorItem.localScale = value.transform.lossyScale;
                    // Needs Initialize to have run, since _hooks is only set there.
                    SpinePosition = _hooks.Spine2_bone.position;
                    _thisItem = Instantiate(value, AnchorItem);
                    _thisItem.transform.position = value.transform.position;
                    _thisItem.transform.localRotation = Quaternion.identity;
                    _thisItem.transform.localScale = Vector3.one;
                }
                else
                {
                    _thisItem = null;
                }
            }
        }
    }

    public CharacterBase Receiver
    {
        get => _thisReceiver;
        set
        {
            if(_thisReceiver != value)
            {
                _thisReceiver = value;

            }
        }
    }

    public void Initialize()
    {
        _hooks = GetComponent<HooksManager>();
    }

    public void PickItem()
    {
        ApplyItemAnimation();
    }

    public void DropItem()
    {
        Debug.LogError(new NotImplementedException("DropItem"));
    }

    /// <summary>
    /// Moves the gift item onto the receiver's picker, plays the receive animation there, then
    /// unequips the player's item; does nothing without a Receiver.
    /// </summary>
    public void GiftItem()
    {
        if (Receiver != null)
        {
            Receiver.itemsPicker.Item = GiftItemGetter?.Invoke();
            Receiver.itemsPicker.ReceiveGiftedItem();
            ManagerSingleton<PlayerManager>.get.UnEquipItem();
        }
    }

    public void ReceiveGiftedItem()
    {
        ApplyItemAnimation();
    }

    /// <summary>
    /// Effect instances spawned by this picker; an inactive one is reused before another is
    /// spawned.
    /// </summary>
    private readonly List<PoolMember> _effects = new List<PoolMember>();

    /// <summary>
    /// Shows the pick effect at the pivot, then shrinks the pivot to zero over 0.25 s with an
    /// InBack ease and clears Item, which destroys the copy. Nothing happens when no item is held.
    /// </summary>
    private void ApplyItemAnimation()
    {
        if (Item != null)
        {
            if (PickEffect != null)
            {
                var effect = _effects.Find(x => x != null && x.gameObject != null && !x.isActiveAndEnabled);

                if (effect != null)
                {
                    effect.transform.position = AnchorItem.position;
                    effect.transform.rotation = AnchorItem.rotation;
                    effect.gameObject.SetActive(true);
                }
                else
                {
                    _effects.Add(SimplePool.Spawn(PickEffect, AnchorItem.position, AnchorItem.rotation));
                }
            }

            Sequence m_Sequence = DOTween.Sequence()
                .Append(AnchorItem.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack));
            m_Sequence.OnComplete(delegate
            {
                this.Item = null;
            });
        }
    }

    private Vector3 SpinePosition;
}
