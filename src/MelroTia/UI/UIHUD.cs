/*
 * Drives the in-game HUD. On enable it sets which action buttons are visible from the player's
 * equipped item and the current scene, and caches the idle game state. When no controller is
 * active it also wires the keyboard HUD buttons to that state. Through IGameEventListener it
 * reacts to broadcasts: item events refresh the unequip button, and the ended-hacking event
 * refreshes the hacking overlay. Click handlers forward to the cached idle state and do nothing
 * while it is missing. Vehicle unequip goes to whatever current state is a vehicle state instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI{
public class UIHUD : MonoBehaviour, IGameEventListener
{
	[SerializeField]
	private UICommonEnergy m_energyPanel;
	[SerializeField]
	private UICommonMoney m_moneyPanel;
	[SerializeField]
	private UICommonFollowers m_followersPanel;
	[SerializeField]
	private UICommonTierImage m_tierImagePanel;
	[SerializeField]
	private UICommonDate m_datePanel;
	[SerializeField]
	private UICommonErrorMessage m_errorsPanel;
	public UIHUDNotificationHandler m_notificationHandler;
	[SerializeField]
	private UIHUDMiniMap m_mapPanel;
	public UIHUDQuests m_questsPanel;
	[SerializeField]
	private UIHUDNotifications m_notificationsPanel;
	[Header("Buttons")]
	[SerializeField]
	private GameObject _buttonUnequipItem;
	[SerializeField]
	private GameObject _buttonHomeEdit;
	[SerializeField]
	private GameObject _buttonEquipMonocycle;
	[SerializeField]
	private GameObject _buttonUnequipVehicle;
	[SerializeField]
    private UIButtonBase mobileBttn_keyboard;
    [SerializeField]
    private UIButtonBase bagBttn_keyboard;
    [SerializeField]
    private UIButtonBase houseEditBttn_keyboard;
    [SerializeField]
    private UIButtonBase equipMonocycleBttn_keyboard;
    [SerializeField]
    private UIButtonBase unequipVehicleBttn_keyboard;
    [SerializeField]
    private UIButtonBase unequipBttn_keyboard;
    [SerializeField]
    private UIButtonBase photoBttn_keyboard;
    [SerializeField]
    private UIButtonBase streamingBttn_keyboard;
    [SerializeField]
    private UIButtonBase mapBttn_keyboard;
    [SerializeField]
	private GameObject hackingImage;
	[SerializeField]
	private GenericEvent endedHackingEvent;
    [SerializeField]
    private GameObject virtualJoystickMobile;

	private void OnEnable( ){
        m_questsPanel.Initialize();


        ShowUnequipItem( ManagerSingleton<PlayerManager>.get.EquippedItem != null );
		ShowHomeEdit( ManagerSingleton<MelroTia.Manager.SceneManager>.get.InHome );
		// Set directly instead of through ShowEquipMonocyle(false), so enabling the HUD hides the
		// monocycle button without posting the deactivation notification.
		_buttonEquipMonocycle.SetActive( false );
		ShowUnequipVehicle( false );
		idle = (GameStateIdle)ManagerSingleton<GameStateManager>.get.GetGameState( "GameStateIdle" );

		CheckEnableHUDButtons();

		// The event is optional. Without it nothing is subscribed, but RefreshHackingImage still
		// runs once so the overlay matches the saved effect on enable.
		if( endedHackingEvent != null ){
			endedHackingEvent.AddListener( this );
		}

		RefreshHackingImage();
	}
    /// <summary>
    /// Keyboard buttons are enabled and wired only when an InputManager exists and no controller is
    /// active. Otherwise they are disabled, and their listeners are left as they were.
    /// </summary>
    private void CheckEnableHUDButtons() {
        if (InputManager.get != null && !InputManager.get.ControllerActive) {
            EnableHUDButtons_keyboard(true);
            AddHUDButtons_keyboard();
        }
        else {
            EnableHUDButtons_keyboard(false);
        }
    }
    /// <summary>
    /// Listeners are cleared here only if the controller is inactive at this moment.
    /// AddHUDButtons_keyboard clears them again before re-adding, so repeated enables never stack
    /// handlers.
    /// </summary>
    private void OnDisable( ){
        if (InputManager.get != null && !InputManager.get.ControllerActive) {
            RemoveHUDButtons_keyboard();
        }
		if( endedHackingEvent != null ){
			endedHackingEvent.RemoveListener( this );
		}
	}

    /// <summary>
    /// Toggles the button components' enabled flag only; the GameObjects' active state is left
    /// alone.
    /// </summary>
    private void EnableHUDButtons_keyboard(bool enable) {
        mobileBttn_keyboard.enabled = enable;
        bagBttn_keyboard.enabled = enable;
        houseEditBttn_keyboard.enabled = enable;
        unequipVehicleBttn_keyboard.enabled = enable;
        equipMonocycleBttn_keyboard.enabled = enable;
        unequipBttn_keyboard.enabled = enable;
        photoBttn_keyboard.enabled = enable;
        streamingBttn_keyboard.enabled = enable;
        mapBttn_keyboard.enabled = enable;
    }

    /// <summary>
    /// Clearing first guarantees each button ends with exactly one click handler, even if this runs
    /// twice without a disable in between.
    /// </summary>
    private void AddHUDButtons_keyboard() {
        RemoveHUDButtons_keyboard();
        mobileBttn_keyboard.onClick.AddListener(ShowMobile);
        bagBttn_keyboard.onClick.AddListener(ShowInventory);
        houseEditBttn_keyboard.onClick.AddListener(EditHouse);
        unequipBttn_keyboard.onClick.AddListener(Unequip);
        photoBttn_keyboard.onClick.AddListener(takePhoto);
        streamingBttn_keyboard.onClick.AddListener(Stream);
        mapBttn_keyboard.onClick.AddListener(ShowMap);
        // These are the parameterless click handlers. The bool overloads with the same names are
        // the public visibility setters.
        equipMonocycleBttn_keyboard.onClick.AddListener(ShowEquipMonocyle);
        unequipVehicleBttn_keyboard.onClick.AddListener(ShowUnequipVehicle);
    }
    private void RemoveHUDButtons_keyboard() {
        equipMonocycleBttn_keyboard.onClick.RemoveAllListeners();
        unequipVehicleBttn_keyboard.onClick.RemoveAllListeners();
        mobileBttn_keyboard.onClick.RemoveAllListeners();
        bagBttn_keyboard.onClick.RemoveAllListeners();
        houseEditBttn_keyboard.onClick.RemoveAllListeners();
        unequipBttn_keyboard.onClick.RemoveAllListeners();
        photoBttn_keyboard.onClick.RemoveAllListeners();
        streamingBttn_keyboard.onClick.RemoveAllListeners();
        mapBttn_keyboard.onClick.RemoveAllListeners();
    }
	public void ShowUnequipItem( bool show ){
		_buttonUnequipItem.SetActive( show );
	}
	/// <summary>
	/// Only hiding has a side effect. If a NotificationManager exists, it queues a FeatureUnlocked
	/// notification with the text key "monocycle_desactive" and expiry -1. Showing posts nothing.
	/// </summary>
	public void ShowEquipMonocyle( bool show ){
		_buttonEquipMonocycle.SetActive( show );
		if (!show) {
			if (ManagerSingleton<NotificationManager>.get != null)
				ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
					{
						expiry_date = -1f,
						notification_queue = NotificationQueueType.FeatureUnlocked,
						text = "monocycle_desactive"
					}, true);
		}
	}
	public void ShowUnequipVehicle( bool show ){
		_buttonUnequipVehicle.SetActive( show );
	}
	public void ShowHomeEdit( bool show ){
		_buttonHomeEdit.SetActive( show );
	}
	public void OnEquippedItem( GameEventData gameEventData ){
		ShowUnequipItem( true );
	}
	public void OnUnequippedItem( GameEventData gameEventData ){
		ShowUnequipItem( false );
	}
	public void OnSceneUpdated( GameEventData gameEventData ){
		ShowHomeEdit( ManagerSingleton<MelroTia.Manager.SceneManager>.get.InHome );
	}
	/// <summary>
	/// Item events re-read PlayerManager.EquippedItem instead of trusting the event, so equip and
	/// unequip both land on the right state. The hacking check compares the event object by
	/// reference.
	/// </summary>
	public void OnBroadcast( GameEventData gameEventData ){
		if( gameEventData is ItemEventData ){
            ShowUnequipItem( ManagerSingleton<PlayerManager>.get.EquippedItem != null );
		}

		if( gameEventData.GetEvent() == endedHackingEvent ){
			RefreshHackingImage();
		}
	}
	/// <summary>
	/// The instance id serves as this listener's name and is unique per object within a session.
	/// </summary>
	public string GetObjectName( ){
		return gameObject.GetInstanceID().ToString();
	}

    /// <summary>
    /// Each handler relies on the implicit bool test of idle, so before OnEnable has cached the
    /// state every click is a no-op.
    /// </summary>
    private void ShowMobile() {
        if (idle) idle.OnShowMobile();
    }
    private void ShowInventory() {
        if (idle) idle.OnShowInventory();
    }
    private void EditHouse() {
        if (idle) idle.OnHouseEdit();
    }
    private void Unequip() {
        if (idle) idle.OnReallyUnequip();
    }
    private void takePhoto() {
        if (idle) idle.OnTakePhotoSlow();
    }
    private void Stream() {
        if (idle) idle.OnStartStreaming();
    }
    private void ShowMap() {
        if (idle) idle.OnShowMap();
    }
    private void ShowEquipMonocyle() {
        if (idle) idle.OnActiveMonocycle();
    }
    /// <summary>
    /// Acts only when the manager and its current state exist and that state is a
    /// GameStateVehicleBase. Otherwise the click does nothing.
    /// </summary>
    private void ShowUnequipVehicle() {
        if (ManagerSingleton<GameStateManager>.get != null && ManagerSingleton<GameStateManager>.get.currentState != null && (ManagerSingleton<GameStateManager>.get.currentState as GameStateVehicleBase != null))
            (ManagerSingleton<GameStateManager>.get.currentState as GameStateVehicleBase).OnReallyUnequip();
    }

    /// <summary>
    /// Filled in OnEnable from GameStateManager by the state name "GameStateIdle".
    /// </summary>
    GameStateIdle idle = null;
	/// <summary>
	/// The overlay shows whenever the saved hacker_effect is anything other than HackerEffect.None.
	/// </summary>
	private void RefreshHackingImage(){
		hackingImage.SetActive( ManagerSingleton<DataManager>.get.saveGame.hacker_effect != HackerEffect.None );
	}

	/// <summary>
	/// Switches to the cheats state only when the channel name equals the literal exactly (string
	/// == is case-sensitive) and a GameStateManager exists.
	/// </summary>
	public void ShowCheats(){
		if( ManagerSingleton<DataManager>.get.utubeChannel.name == "BRAMBLEWICKS" && ManagerSingleton<GameStateManager>.get != null ){
			ManagerSingleton<GameStateManager>.get.ChangeGameState( "GameStateCheats" );
		}
	}
}

}
