// What the player records with, as the project holds it: the games shop (its settings, its stand in the shop's scene) selling the video
// game, which the storage's record action takes; the storage screen's item selection is the recording's.
using UnityEngine;

public static partial class BootAssets
{
    // The games shop's settings, one asset for each boot; its day's stock is the video game.
    static StoreSettings gamesStore;

    static void RecordWith()
    {
        gamesStore = Asset<StoreSettings>("StoreGames");
        Set(gamesStore, "validItemsFilter", Only("game_armored_nucleus"));
        Set(Resources.Load<GameStateUIStorage>("GameStates/GameStateUIInventory").LaunchScreen, "seldata",
            Resources.Load<GameStateCaptureVideoPrepare>("GameStates/GameStateCaptureVideoPrepare").selectionData);
    }

    // The games shop: a stand showing the day's game to buy.
    static void GamesShopPlaces(SceneConfig config)
    {
        if (config.sceneType == SceneType.Shop_Games_Play) Store("StoreGames", gamesStore, new Vector3(5f, 0f, 0f), 1);
    }
}
