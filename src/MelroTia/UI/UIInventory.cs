/*
 * Runs an inventory screen showing the bag plus a main and an alternate storage space, turning
 * focus, click, cancel and sort input into shortcut prompts, option menus, item moves and
 * game-state changes. While enabled it listens to add, remove and update game events. Each
 * broadcast reloads data from the database, reconciles every slot list against it and closes any
 * open options menu. The optionsOpen and optionsClosedThisFrame flags, plus a coroutine that
 * clears the second at end of frame, stop one cancel press from both closing the menu and leaving
 * the screen. Keyboard and controller paths split on InputManager.ControllerActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using System;
using DB;

namespace MelroTia.UI
{
	public class UIInventory : UIInventoryBase, IGameEventListener
	{
		[SerializeField] private ItemActions invItemActions;
		[SerializeField] private UINavigableGroup navigableGroup;

		[SerializeField] private GameEvent addItemEvent;
		[SerializeField] private GameEvent removeItemEvent;
		[SerializeField] private GameEvent inventoryUpdatedEvent;

		[SerializeField] private UIInventorySelectionData seldata;
		public UIInventorySelectionData Seldata { get { return seldata; } }

		public UIInventoryItem FocusItem { get; private set; } = null;

		/// <summary>
		/// Set by MoveItem so the next broadcast reloads slots without reselecting them, then
		/// cleared in OnBroadcast.
		/// </summary>
		private bool isMovingItem = false;
		private bool optionsOpen = false;
		/// <summary>
		/// True from CloseOptions until the end of that frame; both cancel handlers return early
		/// while it is set.
		/// </summary>
		private bool optionsClosedThisFrame = false;
		/// <summary>
		/// Kept so a new close or a disable can stop a pending flag reset before starting another.
		/// </summary>
		private Coroutine closeOptionsCoroutine;

		protected override void OnEnable()
        {
            base.OnEnable();
			if (addItemEvent != null) addItemEvent.AddListener(this);
			if (removeItemEvent != null) removeItemEvent.AddListener(this);
			if (inventoryUpdatedEvent != null) inventoryUpdatedEvent.AddListener(this);
		}

        protected override void OnDisable()
        {
			// Stopping the pending reset and clearing the flag here keeps the screen from
			// re-enabling with cancel still blocked.
			if (closeOptionsCoroutine != null)
			{
				StopCoroutine(closeOptionsCoroutine);
				closeOptionsCoroutine = null;
			}
			optionsClosedThisFrame = false;

			if (addItemEvent != null) addItemEvent.RemoveListener(this);
			if (removeItemEvent != null) removeItemEvent.RemoveListener(this);
			if (inventoryUpdatedEvent != null) inventoryUpdatedEvent.RemoveListener(this);
			
			base.OnDisable();
		}

        protected override void Initialize()
        {
			// Keyboard shortcuts route cancel to OnCancel_keyboard and sort to SortFocusSpace.
			shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back", OnCancel_keyboard);
			shortcuts.ShowShortcut(InputManager.inputs.UI.Sort, "_ui_shortcuts_sort", SortFocusSpace);
		}

		/// <summary>
		/// Only acts in keyboard/mouse mode; with a controller the menu is closed through OnCancel.
		/// </summary>
		public void CloseOptions_keyboard()
        {
			if (InputManager.get != null && !InputManager.get.ControllerActive)
			{
				if (optionsOpen) CloseOptions();
			}
        }

        /// <summary>
        /// From the bag it tries the main space first, then the alternate one, and moves nothing if
        /// neither accepts the item type; from any other space the item goes back to the bag.
        /// </summary>
        public virtual void MoveItem()
		{
			if (FocusItem != null && FocusItem.Item != null)
			{
				// Set before Move so the broadcast that follows reloads without changing the
				// selection.
				isMovingItem = true;

				if (FocusItem._inventorySlot.space == InventorySpace.Bag)
				{
					if (IsValidInventoryType(FocusItem.Item.itemType, data.availableItemType, data.space))
						DataManager.get.inventory.Move(FocusItem._inventorySlot, data.space);
					else if (IsValidInventoryType(FocusItem.Item.itemType, data.AltAvailableItemType, data.AltSpace))
						DataManager.get.inventory.Move(FocusItem._inventorySlot, data.AltSpace);
				}
				else
				{
					DataManager.get.inventory.Move(FocusItem._inventorySlot, InventorySpace.Bag);
				}
			}
		}
		/// <summary>
		/// Uses the same rules as MoveItem but also requires main storage, or an available
		/// alternate storage, to be loaded; an item outside the bag is always movable.
		/// </summary>
		public bool CanMoveItem()
		{
			if (FocusItem != null && FocusItem.Item != null)
			{
				if (data.storage != null || (data.AltSpaceAvailable && data.AltStorage != null))
				{
					if (FocusItem._inventorySlot.space == InventorySpace.Bag)
					{
						if (IsValidInventoryType(FocusItem.Item.itemType, data.availableItemType, data.space))
							return true;
						else if (IsValidInventoryType(FocusItem.Item.itemType, data.AltAvailableItemType, data.AltSpace))
							return true;
					}
					else
					{
						return true;
					}
				}
			}
			return false;
		}

		protected override void OnItemClick(UIInventoryItem clickedItem)
		{
			// In keyboard mode a click only fires onSelect_keyboard, and no item action runs.
			if (InputManager.get != null && !InputManager.get.ControllerActive)
            {
				onSelect_keyboard?.Invoke();
				return;
			}

			if (clickedItem != null && clickedItem.Item != null)
			{
				ItemActions itemActions = clickedItem.Item.GetComponent<ItemActions>();
				if (itemActions != null)
				{
					itemActions.inv = clickedItem._inventorySlot;
					itemActions.LoadActions();
					// The first contextual action serves as the default click action; an item with
					// no actions does nothing.
					if (itemActions.ContextualMenuActions.Count > 0)
					{
						itemActions.ContextualMenuActions[0].ActionFunc?.Invoke();
					}
				}
			}
		}

        protected override void OnItemEnter(UIInventoryItem focusItem)
        {
            base.OnItemEnter(focusItem);

			// With mouse focus, moving onto a different item closes an open menu first.
			if (InputManager.get != null && !InputManager.get.ControllerActive)
			{
				if(optionsOpen)
                {
					if (FocusItem != focusItem) CloseOptions();
                }
			}

			FocusItem = focusItem;

			// The Unity object check treats a missing or destroyed item as empty, which hides the
			// select prompt.
			if (FocusItem.Item)
			{
				// With neither restriction the select prompt opens the full options menu.
				if (!data.CanOnlySelectItems && !data.CanOnlyMoveItems)
				{
					ShowShortcutSelect("_ui_shortcuts_select", OpenOptions);
					return;
				}

				if (data.CanOnlySelectItems)
				{
					// If only valid items may be used and this one cannot be, the select branch is
					// skipped and the move check below decides.
					if(!data.CanOnlyUseReqValidItems || focusItem.CanBeUsed)
                    {
						if (data.selectableItemTypes.Contains(focusItem.Item.itemType))
						{
							// Example: a selectable type in a boxed-only screen whose slot is not
							// new falls through to the cooking check, then hides the prompt.
							if (!data.CanOnlySelectBoxedItems || focusItem._inventorySlot.is_new)
							{
								string button_literal = data.channelType == ChannelType.housing ? "_ui_shortcuts_place_object" : "_ui_shortcuts_select";
								ShowShortcutSelect(button_literal, SelectItemForRecording);
								return;
							}
						}
						if (data.AltSpace == InventorySpace.WorkbenchCooking && (focusItem.Item.itemType == InventoryItemType.Food || focusItem.Item.itemType == InventoryItemType.Ingredient))
						{
							ShowShortcutSelect("_ui_shortcuts_start_cooking", SelectIngredients);
							return;
						}
						HideShortcutSelect();
						return;
					}
				}

				// Reached only when select-only mode is off or the item failed the usability
				// check.
				if (data.CanOnlyMoveItems && CanMoveItem())
				{
					ShowShortcutSelect("_ui_shortcuts_move", MoveItem);
					return;
				}
				HideShortcutSelect();
			}
			else
            {
				HideShortcutSelect();
            }
		}

        protected override void OnItemExit(UIInventoryItem focusItem)
        {
			base.OnItemExit(focusItem);

			if (InputManager.get != null && !InputManager.get.ControllerActive)
			{
				HideShortcutSelect();
			}
		}

        /// <summary>
        /// Keyboard sorts all three spaces; a controller sorts only the list holding the focused
        /// item, and does nothing with no focus or no match.
        /// </summary>
        private void SortFocusSpace()
        {
			if (InputManager.get != null && !InputManager.get.ControllerActive)
			{
				ShortSlots();
				ShortStorage();
				ShortAltStorage();
			}
			else
			{
				if (FocusItem != null)
				{
					if (slots != null && slots.Contains(FocusItem))
					{
						ShortSlots();
						return;
					}
					if (storage != null && storage.Contains(FocusItem))
					{
						ShortStorage();
						return;
					}
					if (altStorage != null && altStorage.Contains(FocusItem))
					{
						ShortAltStorage();
						return;
					}
				}
			}
		}

		/// <summary>
		/// After sorting, selection moves to the first interactable slot of that list, or to any
		/// interactable slot if none is found.
		/// </summary>
		private void ShortAltStorage()
		{
			DataManager.get.inventory.Sort(data.AltSpace);
			if (!SelectFirstInteractable(altStorage)) SelectFirstInteractable();
		}
		private void ShortStorage()
		{
			DataManager.get.inventory.Sort(data.space);
			if (!SelectFirstInteractable(storage)) SelectFirstInteractable();
		}
		private void ShortSlots()
		{
			DataManager.get.inventory.Sort(InventorySpace.Bag);
			if (!SelectFirstInteractable(slots)) SelectFirstInteractable();
		}

		public void OpenOptions()
		{
			if (FocusItem != null && FocusItem.Item != null)
			{
				// Group navigation is switched off so input goes to the item menu while it is
				// open.
				navigableGroup.ActiveNavigation(false);

				HideShortcutSelect();
				optionsOpen = true;

				invItemActions.inv = FocusItem._inventorySlot;
				invItemActions.LoadActions();

				FocusItem.ShowMenu(this, invItemActions);
			}
		}
		public void CloseOptions()
		{
			if (optionsOpen)
			{
				navigableGroup.ActiveNavigation(true);
				// Gives selection back to the focused item once the menu closes.
				SetFirstSelected(FocusItem.gameObject);

				if (closeOptionsCoroutine != null)
				{
					StopCoroutine(closeOptionsCoroutine);
					closeOptionsCoroutine = null;
				}

				// The flag is raised before the reset coroutine starts, so any cancel in the rest
				// of this frame is ignored.
				optionsClosedThisFrame = true;
				closeOptionsCoroutine = StartCoroutine(CloseOptionsDelay());

				optionsOpen = false;
				FocusItem.HideMenu();
			}
		}
		
		
        private void ShowUpgradeOptions()
		{
			// Only move-only screens on a gaming or console workbench get the two upgrade
			// shortcuts: button 1 opens console upgrades, button 2 video game upgrades.
			if(data != null && data.CanOnlyMoveItems)
            {
				if(data.space == InventorySpace.WorkbenchGaming || data.space == InventorySpace.WorkbenchConsole)
				{
					shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, LocaleManager.getLiteral("_ui_shortcuts_upgrade_console"), () => { ShowGamingUpgrades(false); });
					shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral("_ui_shortcuts_upgrade_videogame"), () => { ShowGamingUpgrades(true); });
				}
			}
		}
		private void ShowGamingUpgrades(bool selectGames)
        {
			GameStateUIGeneric gameState = GameStateManager.get.GetGameState<GameStateUIGeneric>("GameStateUIStorageUpgrade");
			UIHousingStorageData upgradeData = gameState.Data as UIHousingStorageData;
			// The upgrade data is reset to the gaming workbench each time; type 1 is chosen when
			// games are requested.
			upgradeData.Reset(FurnitureItemType.WorkbenchGaming);
			if (selectGames) upgradeData.SetType(1);
			GameStateManager.get.ChangeGameState("GameStateUIStorageUpgrade");
		}

		public void EmptyItemSlot(UIInventoryItem item)
		{
			item.itemImage.sprite = null;
			// Initializing with null callbacks leaves the slot without click or focus handlers.
			item.Initialize(this, null, null, null, null, null);
		}
		private void FillStorageSlot(List<UIInventoryItem> storage, int position, DB.Inventory inventory, bool selectItem=true)
		{
			// Refilled slots route click, enter and exit back to this screen.
			storage[position].Initialize( this, null, inventory, OnItemClick, OnItemEnter, OnItemExit );
			if (selectItem) SelectInventoryItem(storage[position]);
		}

		/// <summary>
		/// Linear search returning the first record at that position, or null.
		/// </summary>
		private static DB.Inventory GetByPosition(int position, List<DB.Inventory> storage)
		{
			for (int i = 0; i < storage.Count; i++)
			{
				if (storage[i].position == position)
				{
					return storage[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Index i is the slot position. No record empties the slot. A missing or different item id
		/// refills it without selecting. If only the count text differs, the slot is refilled and
		/// its text is set: amount 5 shown as "3" becomes "5", and an amount of 1 shows empty text.
		/// </summary>
		private void CheckStorage(List<UIInventoryItem> storage, List<DB.Inventory> inventoryList, bool selectItem)
        {
			for (int i = 0; i < storage.Count; i++)
			{
				if (storage[i] != null)
				{
					DB.Inventory item = GetByPosition(i, inventoryList);
					if (item == null)
					{
						storage[i].SetEmpty();
					}
					else if (storage[i].Item == null || item.item == null || storage[i].Item.id != item.item.id)
					{
						storage[i].SetEmpty();
						FillStorageSlot(storage, i, item, false);
					}
					else if(storage[i].itemCount.text.CompareTo(item.amount == 1 ? "" : LocaleManager.formatNumber(item.amount.ToString())) != 0)
					{
						FillStorageSlot(storage, i, item, selectItem);
						if (item.amount == 1)
						{
							storage[i].itemCount.text = "";
						}
						else {
							storage[i].itemCount.text = LocaleManager.formatNumber(item.amount.ToString());
						}
					}
				}
			}
		}

		private void ReloadDataAfterAddRemoveItem(bool selectItem=true)
		{
			if(data != null) data.LoadGameData(DataManager.get.db);
			// Database data is reloaded before the three slot lists are compared against it.
			CheckStorage(slots, data.inventory, selectItem);
			CheckStorage(storage, data.storage, selectItem);
			CheckStorage(altStorage, data.AltStorage, selectItem);
			CheckAllSlots();
		}

		public void OnBroadcast(GameEventData data)
		{
			// Selection is left alone when the change came from MoveItem.
			ReloadDataAfterAddRemoveItem(!isMovingItem);
			if (isMovingItem) isMovingItem = false;

			CheckAllSlots();
			CloseOptions();
		}

		public string GetObjectName()
		{
			// Returns the GameObject name of this component.
			return name;
		}



		public UIInventoryItem GetSelectedItem()
		{
			return FocusItem;
		}
		public void PlayConsole()
		{
			// Selection data is cleared so it holds only the focused slot before the console state
			// starts.
			seldata.ResetSelectedAndEvents();
			seldata.AddSelectedItem(FocusItem._inventorySlot);
			GameStateManager.get.ChangeGameState("GameStatePlayConsole");
		}
		public void SelectIngredients()
        {
			GameStateManager.get.ChangeGameState("GameStateCookingSelectIngredients");
		}

		public void SelectItemForRecording()
        {
			// Runs as a coroutine so the logic waits a frame first.
			StartCoroutine(cSelectItemForRecording());
        }
		private IEnumerator cSelectItemForRecording()
		{
			yield return null; // Esperar un frame antes de ejecutar la lógica

			seldata.ResetSelectedAndEvents();
			seldata.AddSelectedItem(FocusItem._inventorySlot);

			// The channel type picks the next state; housing instead moves the furniture into the
			// home space and keeps the current state.
			if (data.channelType == ChannelType.utube)
			{
				GameStateManager.get.ChangeGameState("GameStateCaptureVideoPrepare");
			}
			else if (data.channelType == ChannelType.ulive)
			{
				GameStateManager.get.ChangeGameState("GameStatePrepareStream");
			}
            else if (data.channelType == ChannelType.housing)
            {
				DataManager.get.inventory.MoveFurnitureToHomeSpace(FocusItem.Item, FocusItem._inventorySlot.space, FocusItem._inventorySlot.skin_variant);
            }
			else
			{
				GameStateManager.get.ChangeGameState("GameStateIdle");
			}
		}

		protected override void OnCancel(InputAction.CallbackContext context)
        {
			// Cancel is ignored while any popup is active or in the frame the menu was just
			// closed.
			if (UIManager.get == null || UIManager.get.popups.IsAnyPopupActive()) return;
			if (optionsClosedThisFrame) return;

			if (optionsOpen)
			{
				CloseOptions();
			}
			else
			{
				base.OnCancel(context);
			}
		}
		private void OnCancel_keyboard()
		{
			if (UIManager.get == null || UIManager.get.popups.IsAnyPopupActive()) return;
			if (optionsClosedThisFrame) return;

			if (optionsOpen)
			{
				CloseOptions();
			}
			else
			{
				// Falls back to the idle state when no previous state name is stored.
				string gameStateName = string.IsNullOrEmpty(prevPlayerStateName) ? "GameStateIdle" : prevPlayerStateName;
				GameStateManager.get.ChangeGameState(gameStateName);
			}
		}

		/// <summary>
		/// Waits to end of frame, so the cancel input that closed the menu is fully handled before
		/// cancel is accepted again.
		/// </summary>
		private IEnumerator CloseOptionsDelay()
		{
			yield return Yielder.EndOfFrame;
			optionsClosedThisFrame = false;
		}
	}
}
