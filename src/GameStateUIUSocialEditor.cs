/*
 * A generic UI state registered as its own USocial editor asset type.
 */
using MelroTia.Dialogues;
using MelroTia.UI;
using MelroTia.Manager;
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/" + "UI USocial Editor")]
public class GameStateUIUSocialEditor : GameStateUIGeneric
{
}
