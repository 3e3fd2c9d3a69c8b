/*
 * Represents one row of the context menu. Init stores the action, the owning menu and the
 * completion callback, then shows the localized label and, for sell actions only, the formatted
 * price. A click closes the menu first, then runs the action, then the callback.
 */
using System;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
	public class UICommonContextualMenuButton : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI m_nameText;
		[SerializeField]
		private UIButtonBase m_button;
		[SerializeField]
		private GameObject m_price_go;
		[SerializeField]
		private TextMeshProUGUI m_priceText;
		private UICommonContextualMenu contextualMenu;
		private ContextualMenuAction action;
		private Action onComplete;

		public void Init(ContextualMenuAction _action, UICommonContextualMenu _contextualMenu, Action _onComplete)
		{
			action = _action;
			contextualMenu = _contextualMenu;
			m_button.onClick.RemoveAllListeners();
			m_button.onClick.AddListener(OnClick);
			m_nameText.text = LocaleManager.getLiteral(action.Label_Key);
			onComplete = _onComplete;
			if (m_price_go != null)
			{
				m_price_go.SetActive(action.IsSell);
				if (action.IsSell && action.GetPrice != null && m_priceText != null)
				{
					// GetPrice is a delegate that is called only when present, and its result is
					// cast to long for formatting.
					m_priceText.text = LocaleManager.formatNumber((long)action.GetPrice());
				}
			}
		}

		private void OnClick()
		{
			if (contextualMenu != null)
			{
				// Unity defers Destroy to the end of the frame, so the rest of this method still
				// runs after the menu destroys this button.
				contextualMenu.CloseMenu();
			}
			action.ActionFunc?.Invoke();
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}
