/*
 * Builds and shows a vertical context menu of action buttons. OpenMenu destroys any previous
 * buttons and gathers the context actions plus the actions for the item stored by
 * SetContextualItem. It sorts them by SortOrder and passes them to ActualOpenMenu, which creates
 * one button per action, links the buttons with explicit up and down navigation, and selects the
 * first. CloseMenu destroys the buttons and hides the menu, and each button calls it before
 * running its action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UICommonContextualMenu : MonoBehaviour
	{
		[SerializeField]
		private UIWorldPosition position;
		[SerializeField]
		private UINavigableGroup navigableGroup;
		[SerializeField]
		private UICommonContextualMenuButton _button;
		/// <summary>
		/// Used by Select to set the first selected button; it must be set through SetScreen or
		/// OpenMenu before Select runs with buttons present.
		/// </summary>
		private UIScreen _screen;
		private List<UICommonContextualMenuButton> _instantiatedButtons = new List<UICommonContextualMenuButton>();
		private UIInventoryItem item;
		private Action onComplete;

		public bool IsOpened
		{
			get
			{
				return base.gameObject.activeSelf;
			}
		}

		/// <summary>
		/// True from the end of ActualOpenMenu until CloseMenu.
		/// </summary>
		public bool IsLoaded { get; private set; }

		public UIWorldPosition Position
		{
			get
			{
				return position;
			}
		}

		public void Show(bool active)
		{
			base.gameObject.SetActive(active);
			if (active)
			{
				Select();
			}
		}

		private void Select()
		{
			if (_instantiatedButtons != null && _instantiatedButtons.Count > 0)
			{
				_screen.SetFirstSelected(_instantiatedButtons[0].gameObject);
			}
			if (navigableGroup)
			{
				navigableGroup.ActiveNavigation(true);
			}
		}

		public void SetScreen(UIScreen screen)
		{
			_screen = screen;
		}

		/// <summary>
		/// UpdateActualItem receives whatever SetContextualItem stored last, so that call must come
		/// before this one. onComplete is stored before the buttons are built so that each button
		/// receives it.
		/// </summary>
		public void OpenMenu(UIScreen screen, ItemActions itemActions, ItemActions contextActions, Action _onComplete = null)
		{
			_screen = screen;
			List<ContextualMenuAction> actions = new List<ContextualMenuAction>();
			foreach (UICommonContextualMenuButton button in _instantiatedButtons)
			{
				Destroy(button.gameObject);
			}
			_instantiatedButtons.Clear();
			if (contextActions != null)
			{
				contextActions.LoadActions();
				actions.AddRange(contextActions.ContextualMenuActions);
			}
			if (itemActions != null)
			{
				itemActions.UpdateActualItem(item);
				itemActions.LoadActions();
				actions.AddRange(itemActions.ContextualMenuActions);
			}
			onComplete = _onComplete;
			actions.Sort((act1, act2) => act1.SortOrder.CompareTo(act2.SortOrder));
			ActualOpenMenu(actions);
		}

		public void ActualOpenMenu(List<ContextualMenuAction> itemActions)
		{
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
			// Holds the last button built so that each new button can be linked to it.
			GameObject previous = null;
			foreach (ContextualMenuAction action in itemActions)
			{
				UICommonContextualMenuButton menuButton = Instantiate(_button, base.transform);
				menuButton.Init(action, this, onComplete);
				_instantiatedButtons.Add(menuButton);
				if (previous != null)
				{
					UIButtonBase current = menuButton.GetComponent<UIButtonBase>();
					UIButtonBase previousButton = previous.GetComponent<UIButtonBase>();
					if (current != null && previousButton != null)
					{
						// Navigation is a struct, so the previous button's copy is edited and
						// written back, keeping its selectOnUp and adding selectOnDown. The new
						// button gets only selectOnUp here; its down link is added when the next
						// button is built, so the last button has none.
						Navigation previousNavigation = previousButton.navigation;
						Navigation currentNavigation = default(Navigation);
						currentNavigation.mode = Navigation.Mode.Explicit;
						previousNavigation.selectOnDown = current;
						currentNavigation.selectOnUp = previousButton;
						current.ChangeNavigation(currentNavigation);
						previousButton.ChangeNavigation(previousNavigation);
						// Non-interactable actions still get a button and stay in the navigation
						// chain, but the button cannot be clicked.
						if (!action.Interactable)
						{
							current.interactable = false;
						}
					}
				}
				else
				{
					UIButtonBase first;
					if (menuButton.TryGetComponent<UIButtonBase>(out first))
					{
						// Explicit mode with no targets, so pressing up on the first button moves
						// nowhere.
						Navigation navigation = default(Navigation);
						navigation.mode = Navigation.Mode.Explicit;
						first.ChangeNavigation(navigation);
						if (!action.Interactable)
						{
							first.interactable = false;
						}
					}
				}
				previous = menuButton.gameObject;
			}
			Select();
			IsLoaded = true;
		}

		public void CloseMenu()
		{
			foreach (UICommonContextualMenuButton button in _instantiatedButtons)
			{
				Destroy(button.gameObject);
			}
			_instantiatedButtons.Clear();
			if (base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(false);
			}
			IsLoaded = false;
		}

		public void SetContextualItem(UIInventoryItem item)
		{
			this.item = item;
		}
	}
}
