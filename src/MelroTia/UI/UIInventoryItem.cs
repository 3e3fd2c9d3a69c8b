/*
 * Displays one inventory cell and forwards its button events to the owning screen. Initialize
 * stores the screen and callbacks, then ReallyInitialize either loads the slot's item
 * asynchronously or marks the cell empty; onFinished fires in both paths, even when the item is
 * not found, which is what FillStorage counts. Changing Item clears the cached ItemActions and
 * runs the OnUpdatedItem hook. Position queries search the screen's lists by reference.
 */
using DB;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MelroTia.UI
{
	public class UIInventoryItem : MonoBehaviour, ISelectHandler
	{
		private Item item;
		public Image slotItemImage;
		public Image itemImage,boxedItemImage;
		public TextMeshProUGUI itemCount;
		[SerializeField]
		public UIButtonBase button;
		private UIInventoryBase _inventoryScreen;
		[HideInInspector]
		public Inventory _inventorySlot;
		public GameObject SelectedEffect;

		private Action<UIInventoryItem> _onClicked;
		private Action<UIInventoryItem> _onEnter;
		private Action<UIInventoryItem> _onExit;

		/// <summary>
		/// Stays true until CheckCanBeUsed runs; false for an empty cell.
		/// </summary>
		bool canBeUsed = true;
		public bool CanBeUsed => canBeUsed;

		/// <summary>
		/// Only a different value resets the cached actions and fires the hook.
		/// </summary>
		public Item Item {
			get {
				return item;
			}
			private set {
				if (item != value) {
					item = value;
					itemActions = null;
					OnUpdatedItem ();
				}
			}
		}

		private Sprite defaultSprite;

		[SerializeField] private UICommonContextualMenu contextualMenu;
		private ItemActions	itemActions;
		/// <summary>
		/// Does nothing with a controller or without an InputManager instance.
		/// </summary>
		public void OnClick_keyboard()
		{
			if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive == false)
			{
				OnClick();
			}
		}

		/// <summary>
		/// With keyboard or mouse the image stays enabled and is hidden by turning it clear;
		/// otherwise its enabled flag is toggled.
		/// </summary>
		private void EnableSlotImage (bool enable)
		{
			if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive == false && slotItemImage != null)
			{
				slotItemImage.enabled	= true;
				slotItemImage.color	= enable ? Color.white : Color.clear;
			}
			else
			{
				if (slotItemImage != null)
				{
					slotItemImage.enabled = enable;
				}
            }
        }
        /// <summary>
        /// The first call while the menu is not loaded builds it from the item's ItemActions
        /// component, cached until Item changes, so the cell must hold an item; later calls only
        /// reshow the menu.
        /// </summary>
        public void ShowMenu(UIScreen screen, ItemActions contextActions)
        {
            if (contextualMenu.IsLoaded == false)
            {
                ItemActions targetActions = null;

                
                if (itemActions == null)
                {
                    itemActions = Item.GetComponent<ItemActions>();
                }

                if (itemActions != null)
                {
                    itemActions.LoadActions();
                    targetActions = itemActions;
                }

                contextualMenu.OpenMenu(screen, targetActions, contextActions);

            }
            else
            {
                contextualMenu.Show(true);
            }
        }

        public void HideMenu()
        {
			contextualMenu.Show(false);
        }

		public void Initialize (UIInventoryBase screen, Action onFinished, Inventory inventorySlot = null, Action<UIInventoryItem> onClicked = null, Action<UIInventoryItem> onEnter = null, Action<UIInventoryItem> onExit = null, bool disableIfNoReq = false)
		{
			_inventoryScreen = screen;
			_onClicked = onClicked;
			_onEnter = onEnter;
			_onExit = onExit;

			ReallyInitialize(onFinished, disableIfNoReq, inventorySlot);
		}

		protected virtual void OnUpdatedItem ()
		{		

		}

		/// <summary>
		/// defaultSprite is captured from the first initialization only.
		/// </summary>
		protected virtual void ReallyInitialize(Action onFinished, bool disableIfNoReq, Inventory inventorySlot = null)
		{
            if (defaultSprite == null)
			{
				defaultSprite = itemImage.sprite;
			}

            _inventorySlot	= inventorySlot;

			if (_inventorySlot != null)
			{

				if(boxedItemImage != null)
				{
                    boxedItemImage.gameObject.SetActive(inventorySlot.is_new);
                }

				EnableSlotImage(false);

				_inventorySlot.LoadItem (_item => {

					// this != null covers a view destroyed before the asynchronous load answers.
					if (_item != null && this != null) {
						Item = _item;

						if (itemImage != null) {
							itemImage.sprite = this.Item.icon;
							itemImage.color = Color.white;
							itemImage.sprite = this.Item.icon;
						}

						if (itemCount != null) {
							// An amount of 1 shows no number; 5 shows "5".
							if (_inventorySlot.amount == 1) {
								itemCount.text = "";
							} else {
								itemCount.text = _inventorySlot.amount.ToString ();
							}
						}

						CanvasGroup canvasGroup = GetComponent<CanvasGroup> ();
						if (canvasGroup != null) {
							canvasGroup.alpha = 1;
						} else {
							Debug.LogWarning ("Item \"" + this.Item.name + "\" has no CanvasGroup");
						}

						itemImage.gameObject.SetActive (true);

						CheckCanBeUsed(disableIfNoReq);

					} else {
						Debug.LogWarning ("**********ITEM " + _inventorySlot.id_item + " NOT FOUND*****************");
					}

					onFinished?.Invoke();
				});
			}
			else
			{
				SetEmpty ();
				onFinished?.Invoke();
			}
		}

		/// <summary>
		/// No item means unusable and an item without requirements is usable; video games check
		/// requirements against WorkbenchConsole, all others against Bag.
		/// </summary>
		public void CheckCanBeUsed(bool disableIfNoReq = false)
		{
			if (disableIfNoReq)
			{
                Debug.Log ("disableIfNoReq");
            }

            if (Item)
			{
                canBeUsed = true;

				ItemRequeriments itemReqs	= Item.Requeriments;

				if (itemReqs != null)
				{
                    InventorySpace space = InventorySpace.Bag;

                    if(Item.itemType == InventoryItemType.VideoGame)
					{
                        space = InventorySpace.WorkbenchConsole;
                    }

                    canBeUsed = itemReqs.HasRequiredItems(space);
                }
			}
			else
			{
                
                canBeUsed = false;
            }
		}

		/// <summary>
		/// The hook is also called explicitly at the end because the setter skips it when Item was
		/// already null.
		/// </summary>
		public void SetEmpty ()
		{
			Item = null;

            if (itemCount != null)
            {
                itemCount.text = string.Empty;
            }

            _inventorySlot	= null;

			if (boxedItemImage != null)
			{
				boxedItemImage.gameObject.SetActive(false);
			}

			EnableSlotImage (true);

			CanvasGroup canvasGroup = GetComponent<CanvasGroup> ();
			if (canvasGroup != null) {
				canvasGroup.alpha = 0.5f;
			}

			itemImage.gameObject.SetActive (false);

			OnUpdatedItem ();
		}

		/// <summary>
		/// Listeners are added on enable and removed on disable so they never stack across cycles.
		/// </summary>
		void OnEnable ()
		{
			if(button != null)
			{
				button.onEnter.AddListener(OnEnter);
			}

			if (button != null)
			{
				button.onExit.AddListener(OnExit);
			}
		}

		void OnDisable ()
		{
			if (button != null)
			{
				button.onEnter.RemoveListener(OnEnter);
			}

			if (button != null)
			{
				button.onExit.RemoveListener(OnExit);
			}
		}

		public void OnEnter ()
		{
			_onEnter?.Invoke(this);
        }

		public void OnExit ()
		{
			_onExit?.Invoke(this);

        }

		public void OnClick ()
		{
			_onClicked?.Invoke(this);
		}

		public bool IsEmpty ()
		{
			return _inventorySlot == null;
		}

		/// <summary>
		/// Index in the screen's bag list, or -1 when absent or no screen is set.
		/// </summary>
		public int GetInventoryPosition ()
		{
			int i = 0;

			if (_inventoryScreen != null)
			{
				foreach (UIInventoryItem item in _inventoryScreen.slots) {
					if (item == this)
					{
						return i;
					}
					i++;
				}
			}

			print ("Element not found in _inventoryScreen.slots");

			return -1;
		}

		/// <summary>
		/// Searches only main storage, not the alternate grid.
		/// </summary>
		public int GetStoragePosition()
		{
			int i = 0;

			if (_inventoryScreen != null)
			{
				foreach (UIInventoryItem item in _inventoryScreen.storage)
				{
					if (item == this)
					{
						return i;
					}
					i++;
				}
			}

			print("Element not found in _inventoryScreen.slotsStorage");

			return -1;
		}

		public bool InInventory()
		{
            if (_inventoryScreen != null)
            {
                foreach (UIInventoryItem item in _inventoryScreen.slots)
                {
                    if (item == this)
                    {
                        return true;
                    }
                }
            }

			return false;
		}

        public void OnSelect(BaseEventData eventData)
        {
            Debug.Log("Selected \"" + (this.Item != null && this.Item.id != null ? this.Item.id.ToString() : "null") + "\"");
        }
    }
}
