/*
 * Builds an inventory screen from up to three grids of item views (bag, main storage, alternate
 * storage), all described by data. Start hides every panel, works out which types the bag accepts,
 * then runs a chain in which each FillStorage call passes the next stage as its finish callback:
 * bag, main storage, alternate storage, then PostInitialize. FillStorage and its coroutine share
 * two counters that each new view raises once loaded, so the stages must run one after another.
 * Subclasses react through Initialize and the item click, enter and exit hooks.
 */
#define LOGS_ENABLED

using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIInventoryBase : UIScreen
	{
		/// <summary>
		/// SetupStorageSpace picks the entry with the smallest maxSpace that still fits a panel's
		/// slot count.
		/// </summary>
		[SerializeField] private List<BlockBackground> blockBackgrounds;

		[SerializeField] public UIInventoryData data;

		[SerializeField] private UIInventoryItem item;

		[Header("Storage Panel")]
		[SerializeField] private UIStorageSpace m_mainStorage;

		/// <summary>
		/// Main storage views in grid order; IncreaseStorage and ReduceStorage grow or trim it from
		/// the end.
		/// </summary>
		public readonly List<UIInventoryItem> storage	= new List<UIInventoryItem>();

		[Header("Alternative storage")]
		[SerializeField] private UIStorageSpace m_alternateStorage;

		public readonly List<UIInventoryItem> altStorage	= new List<UIInventoryItem>();

		[Header("Bag Panel")]
		[SerializeField] protected UIStorageSpace m_bagStorage;

		[Header("Slots")]
		[SerializeField] private bool ignoreSlots;
		/// <summary>
		/// When set, entries fill cells from the first one regardless of stored position, but the
		/// remaining cells still get empty views.
		/// </summary>
		[SerializeField] private bool ignorePositions;

		public readonly List<UIInventoryItem> slots = new List<UIInventoryItem>();

		/// <summary>
		/// Per-grid type filters used by CheckAllSlots; null or empty lets every type through.
		/// </summary>
		protected InventoryItemType[] storageValidTypes;
		protected InventoryItemType[] altStorageValidTypes;
		protected InventoryItemType[] slotsValidTypes;

		[SerializeField] protected UICommonShortcuts shortcuts;
		[SerializeField] protected UIItemInfoPanel infoPanel;

		protected Action onSelect_keyboard;

		[Serializable]
		public class BlockBackground
		{
			public int maxSpace;
			public int height;
			public Sprite background;
		}

		[Serializable]
		public class UIStorageSpace
		{
			public GameObject gameObject;
			public LocaleTextReplacerTMP titleLocale;
			public Image icon;
			public Transform anchorGrid;
		}

		private string GetInventorySpaceTitle(InventorySpace space)
		{
			if(space == InventorySpace.Bag)
			{
				return "_ui_inventory_backpack";
			}
			else if(space == InventorySpace.WorkbenchConsole)
			{
				return "_ui_shortcuts_show_consoles";
			}
			else if (space == InventorySpace.WorkbenchGaming)
			{
				return "_ui_shortcuts_show_videogames";
			}
			else if (space == InventorySpace.Storage)
			{
				return "_name_storage";
			}
			else
			{
				return "_ui_inventory_title";
			}
		}


		private void Start ()
		{
			ClearSlots();

			m_mainStorage.gameObject.SetActive (false);
			m_alternateStorage.gameObject.SetActive (false);
			m_bagStorage.gameObject.SetActive (false);

            // The bag accepts the main storage types, the alternate types when that space is
            // enabled, and the selectable types.
            List<InventoryItemType> slotsTemp = new List<InventoryItemType>();
            for (int i = 0; i < data.availableItemType.Length; i++)
			{
				slotsTemp.Add(data.availableItemType[i]);
            }

			if (data.AltSpaceAvailable)
			{
                for (int i = 0; i < data.AltAvailableItemType.Length; i++)
                {
                    slotsTemp.Add(data.AltAvailableItemType[i]);
                }
            }

			slotsTemp.AddRange(data.selectableItemTypes);

			slotsValidTypes	= slotsTemp.ToArray();


			// With a bag, SetupStorage runs from the bag's finish callback; otherwise the chain
			// starts there.
			if (data.ShowBagInv)
			{
				SetupBag();
			}
			else
			{
				SetupStorage();
			}
		}

		/// <summary>
		/// With keyboard or mouse the callback is only stored and no prompt appears; with a
		/// controller, or no InputManager instance, the Submit prompt is shown.
		/// </summary>
		protected void ShowShortcutSelect(string textKey, Action onSelect)
		{
			if(ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive == false)
			{
				onSelect_keyboard	= onSelect;
				return;

			}

			if (shortcuts)
			{
				shortcuts.ShowShortcut(InputManager.inputs.UI.Submit, textKey, onSelect);
			}
				
		}

		/// <summary>
		/// The stored callback is always cleared, but the prompt is hidden only on the controller
		/// path, mirroring ShowShortcutSelect.
		/// </summary>
		protected void HideShortcutSelect()
		{
			onSelect_keyboard	= null;

			if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive == false)
			{
				return;

			}

			if (shortcuts)
			{
				shortcuts.HideShortcut(InputManager.inputs.UI.Submit);
			}
				
		}

		private void SetupBag ()
		{
			SetupStorageSpace (m_bagStorage, data.numSlots,"_ui_inventory_backpack", ManagerSingleton<IconsManager>.get.GetInventorySpaceIcon(InventorySpace.Bag), InventorySpace.Bag);

			FillStorage(data.numSlots, m_bagStorage.anchorGrid, data.inventory, slots, slotsValidTypes, () => SetupStorage());
		}

		private void SetupStorage ()
		{
			// Without storage data the main panel stays hidden and the chain moves on to the
			// alternate storage.
			if (data.storage != null)
			{
				SetupStorageSpace (m_mainStorage, data.numSlotsStorage, GetInventorySpaceTitle(data.space), ManagerSingleton<IconsManager>.get.GetInventorySpaceIcon(data.space), data.space);
				m_mainStorage.gameObject.SetActive (true);

				storageValidTypes = data.availableItemType;

				FillStorage(data.numSlotsStorage, m_mainStorage.anchorGrid, data.storage, storage, storageValidTypes, () => PostFillStorage());
			}
			else
			{
				m_mainStorage.gameObject.SetActive (false);

				PostFillStorage();
			}
		}

		private void PostFillStorage ()
		{
			if (data.AltStorage != null && data.AltSpaceAvailable)
			{
				SetupStorageSpace(m_alternateStorage, data.AltNumSlotsStorage, GetInventorySpaceTitle(data.AltSpace), ManagerSingleton<IconsManager>.get.GetInventorySpaceIcon(data.AltSpace), data.AltSpace);
				m_alternateStorage.gameObject.SetActive(true);

				altStorageValidTypes = data.AltAvailableItemType;

				FillStorage(data.AltNumSlotsStorage, m_alternateStorage.anchorGrid, data.AltStorage, altStorage, data.AltAvailableItemType, () => PostInitialize());
			}
			else
			{
				m_alternateStorage.gameObject.SetActive(false);

				PostInitialize();
			}		
		}

		/// <summary>
		/// Last stage: the bag panel appears only once every grid has finished, then focus is set
		/// and the subclass hook runs.
		/// </summary>
		protected void PostInitialize ()
		{
			if (data.ShowBagInv)
			{
				m_bagStorage.gameObject.SetActive (true);
			}

			SelectFirstInteractable();

			Initialize();
		}

		/// <summary>
		/// Bag first, then main storage, then the alternate storage if enabled; if nothing is
		/// interactable, nothing is selected.
		/// </summary>
		protected void SelectFirstInteractable()
		{
			if (!SelectFirstInteractable(slots))
			{
				if (!SelectFirstInteractable(storage))
				{
					if (data.AltSpaceAvailable)
					{
						SelectFirstInteractable(altStorage);

					}
				}
			}
		}

		protected bool SelectFirstInteractable(List<UIInventoryItem> slotsList)
		{
			for (int i = 0; i < slotsList.Count; i++)
			{
				if (slotsList[i] && slotsList[i].button && slotsList[i].button.interactable)
				{
					SelectInventoryItem(slotsList[i]);

					return true;
				}
			}

			return false;
		}

		protected virtual void Initialize () {}

        protected virtual bool IsValidInventoryType(InventoryItemType type, InventoryItemType[] types, InventorySpace destinationSpace)
        {
			if (types == null || types.Length == 0)
			{
				return true;
			}

            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] == type)
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Creates one view per cell from 0 to numSlots - 1, matching entries by position. Entries
		/// must be sorted by ascending position, since the index advances only when an entry's
		/// position equals the current cell: with numSlots 4 and positions [1, 3], cells 0 and 2
		/// get empty views and cells 1 and 3 the entries. An entry whose position is passed over
		/// blocks every later entry.
		/// </summary>
		protected void FillStorage(int numSlots, Transform anchor, List<DB.Inventory> inventory, List<UIInventoryItem> itemRefs, InventoryItemType[] availableTypes, Action onFinish, UIInventoryItem alternatePrefab = null)
		{
            // Every cell raises _currentStorageAmount exactly once, from its view's finish
            // callback or directly, so the count reaches numSlots when all are done.
            _currentStorageAmount	= 0;
            _totalStorageAmount		= numSlots;

			// The coroutine runs up to its first yield here, hiding the anchor before any view
			// exists; with numSlots 0 it calls onFinish at once.
			StartCoroutine(WaitingForFillingStorage(onFinish, anchor.gameObject));

            int inventoryIndex = 0;
			for (int i = 0; i < numSlots; i++)
			{
				if (inventoryIndex < inventory.Count)
				{
                    if (ignoreSlots || ignorePositions || inventory[inventoryIndex].position == i)
                    {
						UIInventoryItem uiInventoryItem = Instantiate((alternatePrefab == null) ? item : alternatePrefab, anchor);

						// Copied because inventoryIndex moves on before the load callback runs.
						int itemSlot = inventoryIndex;

						uiInventoryItem.Initialize(this, () =>
						{
                            // Checked in the callback because availability depends on the Item the
                            // view loads.
                            CheckAvailability(uiInventoryItem, inventory[itemSlot], availableTypes);

							_currentStorageAmount++;

						}, inventory[inventoryIndex], OnItemClick, OnItemEnter, OnItemExit, data.CanOnlyUseReqValidItems);
						itemRefs.Add(uiInventoryItem);

                        inventoryIndex++;
                    }
                    else
                    {
						if (!ignoreSlots)
						{
                            UIInventoryItem uiInventoryItem = Instantiate((alternatePrefab == null) ? item : alternatePrefab, anchor);
                            uiInventoryItem.Initialize(this, () =>
                            {
                                _currentStorageAmount++;

                            }, null, OnItemClick, OnItemEnter, OnItemExit, false);
                            itemRefs.Add(uiInventoryItem);
                        }
                        else
						{
							_currentStorageAmount++;
                        }
                    }
                }
				else
				{
					if (!ignoreSlots)
					{
                        UIInventoryItem uiInventoryItem = Instantiate((alternatePrefab == null) ? item : alternatePrefab, anchor);
                        uiInventoryItem.Initialize(this, () =>
                        {
                            _currentStorageAmount++;

                        }, null, OnItemClick, OnItemEnter, OnItemExit, false);
                        itemRefs.Add(uiInventoryItem);
                    }
					else
					{
						_currentStorageAmount++;
					}
				}
			}
		}

		/// <summary>
		/// Appends empty views until the grid holds numSlots; onFinish runs at once, without
		/// waiting for them to report.
		/// </summary>
		public void IncreaseStorage(int numSlots, Action onFinish)
		{
			for (int i = storage.Count; i < numSlots; i++)
			{
                UIInventoryItem uiInventoryItem = Instantiate(item, m_mainStorage.anchorGrid);
                uiInventoryItem.Initialize(this, () =>
				{
                    _currentStorageAmount++;

                }, null, OnItemClick, OnItemEnter, OnItemExit, false);

				storage.Add(uiInventoryItem);
            }

			onFinish?.Invoke();
        }

		/// <summary>
		/// Destroys views from the end until numSlots remain, with whatever entry each one shows.
		/// </summary>
		public void ReduceStorage(int numSlots, Action onFinish)
		{
            for (int i = storage.Count - 1; i >= numSlots; i--)
            {
				UIInventoryItem targetToRemove = storage[i];
				storage.RemoveAt(i);
				Destroy(targetToRemove.gameObject);
				_currentStorageAmount--;
            }

            onFinish?.Invoke();
        }

        private int _totalStorageAmount;
        private int _currentStorageAmount;

        /// <summary>
        /// Keeps the grid inactive until every cell has reported or two seconds of real time pass,
        /// polling every 1/23 second, independent of Time.timeScale. On timeout onFinished still
        /// runs, so a load that never calls back cannot stall the chain.
        /// </summary>
        IEnumerator WaitingForFillingStorage(Action onFinished, GameObject anchor)
        {
			anchor.SetActive(false);

            var startTime	= Time.realtimeSinceStartup;

            while(_currentStorageAmount < _totalStorageAmount && (Time.realtimeSinceStartup - startTime) < 2.0f)
			{
				yield return Yielder.Seconds(1.0f / 23.0f, "UIInventoryBase");
			}

			anchor.SetActive(true);

			onFinished?.Invoke();
        }

		/// <summary>
		/// Valid when the slot is empty, no filter is set or the filter contains None; otherwise
		/// the entry's type must be listed, so under a [VideoGame] filter any other type is
		/// disabled.
		/// </summary>
		private void CheckAvailability(UIInventoryItem uiItem, DB.Inventory inventory, InventoryItemType[] availableTypes)
		{
			bool valid = inventory == null || availableTypes == null || availableTypes.Length == 0 || availableTypes.Contains(InventoryItemType.None);

			if (valid == false)
			{
				valid	= availableTypes.Contains(inventory.type);
			}

			// Boxed-only mode narrows this to is_new entries, which also disables every empty
			// slot.
			if (valid && data.CanOnlySelectBoxedItems)
			{
				valid	= inventory != null && inventory.is_new;
			}

			// Disable button
			if (uiItem != null && uiItem.gameObject != null && uiItem.button != null)
			{
				uiItem.CheckCanBeUsed();

				if (data.CanOnlyUseReqValidItems)
				{
					uiItem.button.interactable	= valid && uiItem.CanBeUsed;
				}
				else
				{
					uiItem.button.interactable	= valid;
				}
			}
		}

		/// <summary>
		/// Re-runs the availability check on all three grids against each grid's filter and each
		/// view's current entry.
		/// </summary>
		protected void CheckAllSlots()
		{
			foreach(UIInventoryItem uiItem in storage)
			{
				CheckAvailability(uiItem, uiItem._inventorySlot, storageValidTypes);
			}

			foreach (UIInventoryItem uiItem in altStorage)
			{
				CheckAvailability(uiItem, uiItem._inventorySlot, altStorageValidTypes);
			}

			foreach (UIInventoryItem uiItem in slots)
			{
				CheckAvailability(uiItem, uiItem._inventorySlot, slotsValidTypes);
			}
		}

		/// <summary>
		/// On the first enable, which precedes Start, slots is still empty and nothing is selected.
		/// </summary>
		protected override void OnEnable ()
		{
			base.OnEnable ();

			if (slots.Count > 0)
			{
				SelectInventoryItem (slots [0]);
			}
		}

		protected override void OnCancel (UnityEngine.InputSystem.InputAction.CallbackContext context)
		{			
			base.OnCancel (context);
		}

		private void ClearSlots ()
		{
			for (int i = 0; i < slots.Count; i++)
			{
				if(slots[i] != null && slots[i].gameObject != null)
				{
					Destroy(slots[i].gameObject);
				}
			}

			for (int i = 0; i < storage.Count; i++)
			{
				if(storage[i] != null && storage[i].gameObject != null)
				{
					Destroy(storage[i].gameObject);
				}
			}

            for (int i = 0; i < altStorage.Count; i++)
            {
                if (altStorage[i] != null && altStorage[i].gameObject != null)
                {
                    Destroy(altStorage[i].gameObject);
                }
            }

            slots.Clear ();
			storage.Clear ();
			altStorage.Clear ();
		}

		protected void SelectInventoryItem (UIInventoryItem item)
		{
			SetFirstSelected(item.button.gameObject);
		}

		protected virtual void OnItemClick (UIInventoryItem clickedItem)
		{

		}

		protected virtual void OnItemEnter (UIInventoryItem clickedItem)
		{
            if (infoPanel)
			{
				if (clickedItem.Item)
				{
					infoPanel.SetItem(clickedItem.Item);
				}
				else
				{
					infoPanel.Hide();
				}
			}
		}

		/// <summary>
		/// With a controller, or no InputManager instance, the panel stays open until the next
		/// enter replaces or hides it.
		/// </summary>
		protected virtual void OnItemExit (UIInventoryItem clickedItem)
		{
			// ONLY HIDE IF Controller inactive
			if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive == false)
			{
				if (infoPanel)
				{
					infoPanel.Hide();
				}
			}
		}

		/// <summary>
		/// For InventorySpace.Storage nothing is applied, not even icon or title. Otherwise the
		/// smallest background whose maxSpace fits the capped count sets height and sprite: with
		/// 10, 20 and 30, a count of 14 picks 20 and 40, capped to 30, picks 30. If none fits, size
		/// and sprite stay but icon and title are still set.
		/// </summary>
		protected void SetupStorageSpace(UIStorageSpace uiStorage, int inventorySpace, string title, Sprite icon, InventorySpace space)
		{
			if(space == InventorySpace.Storage)
			{
				return;
			}
			//Max 30 space
			if (inventorySpace > 30)
			{
				inventorySpace = 30;
			}

			var backgrounds = blockBackgrounds.FindAll(bb => bb.maxSpace >= inventorySpace);

			if (backgrounds.Count > 0)
			{
				backgrounds.Sort((a, b) => a.maxSpace.CompareTo(b.maxSpace));

				//First closest to space
				var closestBackground	= backgrounds[0];

				var rectTransform		= uiStorage.gameObject.transform as RectTransform;
				var sizeDelta			= rectTransform.sizeDelta;
				sizeDelta.y				= closestBackground.height;
				rectTransform.sizeDelta	= sizeDelta;

				var image	= uiStorage.gameObject.GetComponent<Image>();

				if (image != null)
				{
					image.sprite	= closestBackground.background;
				}
			}

			uiStorage.icon.sprite		= icon;
			uiStorage.titleLocale.SetLocale (title);
		}
	}
}
