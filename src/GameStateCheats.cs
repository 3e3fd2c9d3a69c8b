/*
 * Cheats UI game state; its empty Start and Update add nothing beyond the base class.
 */
using UnityEngine;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/UI Cheats")]
public class GameStateCheats : GameStateUIGeneric
{
	void Start()
    {
    }
	
    void Update()
    {
    }
}
