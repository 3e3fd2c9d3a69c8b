/*
 * Base for UI data assets, each of which fills itself from the game database through LoadGameData.
 */
using UnityEngine;
using UnityEngine.Events;
using DB;

public abstract class UIGenericData : ScriptableObject
{
	public abstract void LoadGameData(DAO db);
}
