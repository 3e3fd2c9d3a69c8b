using UnityEngine;
using MelroTia;
using MelroTia.SavedataSystem.Internal;

/// <summary>
/// Assigns the player's portrait texture to the renderer so it's displayed in prefabs like the computer's screen.
/// </summary>
public class PutPlayerPicOnFrame : NorsatixInitializer
{

    public Renderer rendererPortrait;

    protected override void InitImpl()
    {
        ManagerSingleton<SaveGamedataManagerBase>.get.LoadTexture(GameManager.GameId, "portrait", "portrait_oil", (portrait) => {
            if (portrait != null && rendererPortrait != null)
            {
                rendererPortrait.material.SetTexture("_BaseMap", portrait);
            }
        });
    }

    protected override void OnDestroy()
    {
        if(ManagerSingleton<SaveGamedataManagerBase>.get != null)
        {
            ManagerSingleton<SaveGamedataManagerBase>.get.UnloadTexture(GameManager.GameId, "portrait", "portrait_oil");
        }
        base.OnDestroy();
    }
}
