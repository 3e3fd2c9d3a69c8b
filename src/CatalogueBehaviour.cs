/*
 * Pushes this object's catalogue and clothing-store flag into the store UI state's data so the
 * store screen shows this catalogue. ActiveCatalogue writes them at once when switched on. A
 * listener on game state changes writes them again whenever the store state comes up while the
 * catalogue is marked active. OnEnable starts a coroutine that waits frame by frame for the game
 * state manager before subscribing, and OnDisable unsubscribes. Awake deactivates the object when
 * its calendar event is not active at the current game time.
 */
using MelroTia;
using MelroTia.UI;
using System.Collections;
using UnityEngine;

public class CatalogueBehaviour : MonoBehaviour
{
    [SerializeField]
    private StoreCatalogue _catalogue;
    [SerializeField]
    private bool _isClothingStore;
    [SerializeField]
    private CalendarEvent m_calendar = null;

    private bool _isListening = false;
    private bool _catalogueIsActive = false;

    /// <summary>
    /// Passing true makes this the active catalogue and writes its data immediately. Passing false
    /// only clears the flag, so later state changes stop overwriting the store data. Nothing is
    /// written if the manager, the store state or its data is missing.
    /// </summary>
    public void ActiveCatalogue(bool activeCatalogue)
    {
        _catalogueIsActive = activeCatalogue;
        if (_catalogueIsActive && ManagerSingleton<GameStateManager>.get != null)
        {
            GameStateUIStore store = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIStore>("GameStateUIStore");
            if (store != null)
            {
                UIStoreData data = store.Data as UIStoreData;

                if (data != null)
                {
                    data.Catalogue = _catalogue;
                    data.IsClothingStore = _isClothingStore;
                }
            }
        }
    }

    void Awake()
    {
        // CheckConditions
        if (m_calendar != null)
        {
            // The time check runs only when calendar data and the time manager are both present;
            // otherwise the object stays active.
            if (m_calendar.data != null
                && ManagerSingleton<TimeManager>.get != null)
            {
                if (!m_calendar._calendarData.IsActiveIn(ManagerSingleton<TimeManager>.get.Time))
                {
                    // Deactivating the object in Awake stops its OnEnable from running, so an
                    // inactive store never subscribes to state changes.
                    this.gameObject.SetActive(false);
                    return;
                }
            }
        }
    }

    private void OnEnable()
    {
        StartCoroutine(WaitingForGameStateManager());

        if (ManagerSingleton<GameStateManager>.get != null)
        {
            ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIStore>("GameStateUIStore");
        }
    }

    private void OnDisable()
    {
        RemoveListener();
    }

    private IEnumerator WaitingForGameStateManager()
    {
        while (ManagerSingleton<GameStateManager>.get == null)
        {
            yield return Yielder.EndOfFrame;
        }

        AddListener();
    }

    private void AddListener()
    {
        // Guards against adding the same handler twice.
        if (_isListening)
            return;

        _isListening = true;

        ManagerSingleton<GameStateManager>.get.OnGameStateChanged += OnGameStateChanged;
    }

    private void RemoveListener()
    {
        if (!_isListening)
            return;

        _isListening = false;

        // The manager may already be gone, in which case only the flag is cleared.
        if (ManagerSingleton<GameStateManager>.get != null)
        {
            ManagerSingleton<GameStateManager>.get.OnGameStateChanged -= OnGameStateChanged;
        }
    }

    private void OnGameStateChanged(GameStateBase gameStateBase)
    {
        if (_catalogueIsActive)
        {
            // Only a change to the store state is acted on; every other state is ignored.
            if (gameStateBase is GameStateUIStore store)
            {
                UIStoreData data = store.Data as UIStoreData;
                data.Catalogue = _catalogue;
                data.IsClothingStore = _isClothingStore;
            }
        }
    }
}
