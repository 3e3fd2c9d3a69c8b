/*
 * Shows the broken-state object while any item in the configured inventory space is broken. It
 * checks again each time either item event is broadcast, but only after Install has been called.
 * Event listeners are added in OnEnable and removed in OnDisable. Before installation, enabling
 * the component hides the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkbenchPartParams : MonoBehaviour, IGameEventListener
{
	[SerializeField]
	private InventorySpace _space;

	[SerializeField]
	private GameObject _goBrokenState;

	[SerializeField]
	private ItemEvent _stateItemEvent;

	[SerializeField]
	private ItemEvent _removedItemEvent;

	private bool isInit;

	private void OnEnable()
	{
		if (_stateItemEvent != null)
		{
			_stateItemEvent.AddListener(this);
		}
		if (_removedItemEvent != null)
		{
			_removedItemEvent.AddListener(this);
		}
		if (!isInit && _goBrokenState != null)
		{
			_goBrokenState.SetActive(value: false);
		}
	}

	private void OnDisable()
	{
		if (_stateItemEvent != null)
		{
			_stateItemEvent.RemoveListener(this);
		}
		if (_removedItemEvent != null)
		{
			_removedItemEvent.RemoveListener(this);
		}
	}

	public void Install()
	{
		isInit = true;
		CheckBrokenState();
	}

	private void CheckBrokenState()
	{
		// Before Install this returns without change, so events do not show the object early.
		if (!isInit || !(_goBrokenState != null))
		{
			return;
		}
		List<DB.Inventory> inventory = DataManager.instance.inventory.GetInventory(_space);
		bool hasBrokenItem = false;
		foreach (DB.Inventory item in inventory)
		{
			if (item.item_state == ItemState.Broken)
			{
				hasBrokenItem = true;
			}
		}
		// Example: three items with one broken shows the object; an empty space hides it.
		_goBrokenState.SetActive(hasBrokenItem);
	}

	public void OnBroadcast(GameEventData data)
	{
		if (data != null && (data.GetEvent() == _stateItemEvent || data.GetEvent() == _removedItemEvent))
		{
			CheckBrokenState();
		}
	}

	public string GetObjectName()
	{
		// Falls back to the component name when there is no game object.
		if (!(base.gameObject != null))
		{
			return base.name;
		}
		return base.gameObject.name;
	}
}
