/*
 * A generic UI state registered as its own store catalogue asset type.
 */
using MelroTia.Dialogues;
using MelroTia.UI;
using MelroTia.Manager;
using UnityEngine;


[CreateAssetMenu(menuName = "Game States/" + "UI Store Catalogue")]
public class GameStateUIStore : GameStateUIGeneric
{
}
