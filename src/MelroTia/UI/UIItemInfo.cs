/*
 * Wraps a UIItemInfoPanel in a popup, forwarding item display and identity checks.
 */
using UnityEngine;

namespace MelroTia.UI
{
	public class UIItemInfo : UIPopup
	{
		[SerializeField] private UIItemInfoPanel _itemInfo;

		public bool IsThis (Item item)
		{
			return _itemInfo.IsItem (item);
		}

		public void SetItem (Item item)
		{			
			_itemInfo.SetItem (item);
		}
	}
}
