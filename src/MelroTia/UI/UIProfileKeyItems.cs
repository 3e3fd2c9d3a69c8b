/*
 * Builds the profile's key-item row from the wallet inventory. Init resolves each wallet entry to
 * its item data, then a coroutine replaces any earlier boxes with new ones, placed one per anchor.
 * SetFirstSelected reads the list that coroutine fills, so selection belongs after the onComplete
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB;
using UnityEngine;

namespace MelroTia.UI
{
	public class UIProfileKeyItems : MonoBehaviour
	{
		[SerializeField] private UIProfileKeyItemBox _prefabKeyItem;
		[SerializeField] private RectTransform[] _anchorKeyItems;
		public UIProfileKeyItemBox selected;
		public bool isToggledOn;

		private readonly List<UIProfileKeyItemBox> _instances = new List<UIProfileKeyItemBox>();

		public void Init(Action onComplete)
		{
			// Wallet entries with a blank id, or with no matching item data, are dropped here, so
			// this list can be shorter than the inventory.
			var keyItems = new List<ItemData>();
			var invs = ManagerSingleton<DataManager>.instance.db.Inventory.GetInventory(InventorySpace.Wallet);
			foreach (var inv in invs)
			{
				var itemId = inv.id_item;
				if (!string.IsNullOrEmpty(itemId) && !string.IsNullOrWhiteSpace(itemId))
				{
					var keyItem = ManagerSingleton<DataManager>.instance.db.ItemData.GetByID(itemId);
					if(keyItem != null) keyItems.Add(keyItem);
				}
			}
			StartCoroutine(LoadingKeyItems(keyItems, onComplete));
		}

		public void ToggleKeyInfo()
		{
			// The flag flips even when nothing is selected; only the selected box's tooltip is
			// toggled.
			isToggledOn = !isToggledOn;
			selected?.ToggleTooltip();
		}

		public void SetFirstSelected(Action<GameObject> onSelect)
		{
			// Picks the first box that still exists; if none does, the callback receives null.
			for (int i = 0; i < _instances.Count; i++)
			{
				if (_instances[i] != null && _instances[i].gameObject != null)
				{
					selected = _instances[i];
					onSelect?.Invoke(_instances[i].gameObject);
					return;
				}
			}
			onSelect?.Invoke(null);
		}

		private void ClearKeyItemsInstances()
		{
			foreach (var keyItem in _instances)
			{
				if(keyItem != null && keyItem.gameObject != null) Destroy(keyItem.gameObject);
			}
			_instances.Clear();
		}

		private IEnumerator LoadingKeyItems(List<ItemData> items, Action onComplete)
		{
			ClearKeyItemsInstances();
			// Waiting a frame lets the Destroy calls above take effect before new boxes are
			// created.
			yield return Yielder.EndOfFrame;
			int countWallet = 0;
			items = items.OrderBy(x => x.id).ToList();
			for (int i = 0; i < items.Count; i++)
			{
				var itemID = new ItemID(items[i].id);
				// Boxes fill anchors in id order, and items left over once every anchor is used
				// are skipped; for example, five items and three anchors show the three lowest
				// ids.
				if (countWallet >= _anchorKeyItems.Length) continue;
				yield return Yielder.EndOfFrame;
				var instance = Instantiate(_prefabKeyItem, _anchorKeyItems[countWallet]).Init(items[i],this);
				_instances.Add(instance);
				countWallet++;
			}
			onComplete?.Invoke();
		}
	}
}
