/*
 * Game state whose enter, update and exit hooks all do nothing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Dummy")]
public class GameStateDummy : GameStateBase
{
    public override void OnUpdateImpl()
    {

    }

    public override void OnEnterImpl()
    {

    }

    public override void OnExitImpl()
    {

    }
}
