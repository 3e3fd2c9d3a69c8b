/*
 * Shows the shelf model that matches how many games the configured inventory space holds,
 * recomputed on Start and whenever StorageUpdated is raised.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;
using MelroTia.UI;

/// <summary>
/// A game-count threshold and the shelf object shown for it.
/// </summary>
[Serializable]
public class ShelfStageData
{
	public int minGames;
	public GameObject gameObject;
}

public class GameCasesShelf : MonoBehaviour
{
	[SerializeField] private List<ShelfStageData> stages;
	[SerializeField] private InventorySpace space;

	void Start()
	{
		UpdateValues();
	}

	private void UpdateValues()
	{
		var countGames = 0;
		// Counts item amounts, not entries: two entries holding 3 and 2 give 5.
		var gamesInventory = ManagerSingleton<DataManager>.get.db.Inventory.FillData(o => o.space == space && o.amount > 0);
		for (int i = 0; i < gamesInventory.Count; i++)
		{
			if (gamesInventory[i] != null)
			{
				countGames += gamesInventory[i].amount;
			}
		}
		GameObject gameObjectLastMatch = null;
		// Each qualifying stage hides the previous one, so the last qualifying stage in the list
		// stays visible: with thresholds 0, 5, 10 and 7 games, only the 5 stage shows.
		for (int i = 0; i < stages.Count; i++)
		{
			if (stages[i] != null)
			{
				if (stages[i].minGames <= countGames)
				{
					stages[i].gameObject.SetActive(true);
					if (gameObjectLastMatch != null)
					{
						gameObjectLastMatch.SetActive(false);
					}
					gameObjectLastMatch = stages[i].gameObject;
				}
				else
				{
					stages[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void StorageUpdated(GameEventData eventData)
	{
		UpdateValues();
	}
}
