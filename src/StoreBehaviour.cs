/*
 * Fills a row of buy anchors with the store's available items once the controller is initialized.
 * Start runs setup at once if initialization is already done; otherwise it subscribes and sets
 * _waitingSetup. SetupStore swaps the serialized settings for the instance returned by the data
 * manager, hides every anchor, then shows one anchor per unbought item, up to the number of
 * anchors. A countdown over those slots unsubscribes from the initialization event once each slot
 * has been handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreBehaviour : MonoBehaviour
{
    [Space]
    [SerializeField]
    private StoreSettings _store;
    [SerializeField]
    private InteractiveBuyItem[] _anchors;

    /// <summary>
    /// True only while subscribed through Start; the missing-settings path and TryClearCallback
    /// clear it when they unsubscribe.
    /// </summary>
    private bool _waitingSetup = false;

    private void Start()
    {
        if(NorsatixController.Instance.IsInitialized)
        {
            _waitingSetup = false;
            OnRegisterSetup();
        }
        else
        {
            _waitingSetup = true;
            NorsatixController.Instance.OnInitialized += OnRegisterSetup;
        }
    }

    private void OnRegisterSetup()
    {
        SetupStore();
    }

    private void OnDestroy()
    {
        NorsatixController.Instance.OnInitialized -= OnRegisterSetup;
    }

    private void SetupStore(bool with_reset = false)
    {
        if (_store == null)
        {
            Debug.LogError("No Store Settings can be found in " + gameObject.name);
            if(_waitingSetup && NorsatixController.Instance != null)
            {
                _waitingSetup = false;
                NorsatixController.Instance.OnInitialized -= OnRegisterSetup;
            }
            this.enabled = false;
            return;
        }

        // From here _store holds the instance returned for the serialized asset, and Reset and the
        // bought flags act on that instance.
        _store = ManagerSingleton<DataManager>.get.storeCatalogues.GetInstance(_store);

        if (with_reset)
        {
            _store.Reset();
        }

        List<ItemID> items = _store.GetAvailableItems(ManagerSingleton<TimeManager>.get.Time, ManagerSingleton<DataManager>.get.youtuber.sex);
        // The slot count is limited by both lists: 7 items and 5 anchors give 5 slots, while 3
        // items and 5 anchors give 3.
        int availableAmount = Mathf.Min(items.Count, _anchors.Length);

        for (int i = 0; i < _anchors.Length; i++)
        {
            _anchors[i].gameObject.SetActive(false);
        }

        // Counts down once per slot: immediately for bought, missing or failing slots, and from
        // SetItem's callback for shown slots. Reaching zero unsubscribes.
        int itemsAmount = availableAmount;
        for (int i = 0; i < availableAmount; i++)
        {
            InteractiveBuyItem anchor = _anchors[i];

            // boughtItem is indexed by slot position, so slot i stays hidden when its flag is set.
            if (!_store.boughtItem[i])
            {
                ItemID item = items[i];

                if (anchor != null)
                {
                    anchor.gameObject.SetActive(true);

                    try
                    {
                        anchor.SetItem(item, i, _store, () =>
                        {
                            TryClearCallback(--itemsAmount);
                        });
                    }
                    catch (Exception e)
                    {
                        // A failing SetItem still counts its slot, so the countdown can finish.
                        Debug.LogError("InteractiveBuyItem exception :: " + e.Message + "\n" + Environment.StackTrace);
                        TryClearCallback(--itemsAmount);
                    }
                }
                else
                {
                    Debug.LogError("Store mission anchor: " + name + " pos=" + i);

                    TryClearCallback(--itemsAmount);
                }
            }
            else
            {
                TryClearCallback(--itemsAmount);
            }
        }

        // With no slots the loop never counts down, so zero is passed directly.
        if (availableAmount <= 0)
        {
            TryClearCallback(0);
        }

        for (int i = availableAmount; i < _anchors.Length; i++)
        {
            _anchors[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unsubscribes only when the count reaches zero and the event was subscribed while waiting.
    /// </summary>
    private void TryClearCallback(int leftAmount)
    {
        if(leftAmount == 0 && _waitingSetup && NorsatixController.Instance != null)
        {
            _waitingSetup = false;
            NorsatixController.Instance.OnInitialized -= OnRegisterSetup;
        }
    }
}
