using System.IO;
using System.Linq;
using MelroTia;
using MelroTia.SavedataSystem;
using MelroTia.SavedataSystem.Internal;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// Games saved, loaded and deleted as the program does it: the start boots a game, DataManager.DoAutoSaveGame saves it,
// DataManager.UpdateGameData loads the game of the current game id (or starts a new one), the save manager lists and removes it
// (the main menu's way: AroundTheGameTests).
public class SaveTests : BootFixture
{
    public SaveTests()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataFolder = folder;
    }

    void Boot(string gameId)
    {
        GameManager.SetGameId(gameId);
        Assert.Equal(0, Run(0));
    }

    static void Load(string gameId)
    {
        GameManager.SetGameId(gameId);
        DataManager.get.UpdateGameData();
    }

    static bool Save()
    {
        bool? saved = null;
        DataManager.get.DoAutoSaveGame(ok => saved = ok);
        Assert.NotNull(saved);
        return saved.Value;
    }

    static string Inventory() =>
        string.Join(";", DataManager.get.db.Inventory.Fill().Select(i => i.id_item + "x" + i.amount + "@" + i.space));

    [Fact]
    public void NewGameIsSavedListedContinuedAndDeleted()
    {
        GameManager.GenerateGameId();
        string id = GameManager.GameId;
        Boot(id);
        var saves = SaveGamedataManagerBase.get;
        Assert.False(saves.ExistsAnySavegame());
        DataManager.get.money.SetMoney(1234f);
        DataManager.get.saveGame.time = 3.25f;
        DataManager.get.db.Inventory.Save(new DB.Inventory { id_item = "food_pizza", amount = 3, space = InventorySpace.Bag, position = 1 });
        string inventory = Inventory();

        Assert.True(Save());

        SavegameMeta meta = Assert.Single(saves.GetAllSavegamesMeta());
        Assert.Equal(id, meta.GameId);
        Assert.Equal(DataManager.get.youtuber.name, meta.Title);
        Assert.Equal(1234f, meta.Money);
        Assert.Equal(TimeManager.get.Time.Value, meta.GameTime);
        Assert.True(meta.DataFileFound);
        Assert.Equal(id, saves.GetMostRecentMeta().GameId);
        Assert.Equal(new[] { id }, saves.GetAllSavegames());
        Assert.StartsWith(saves.GetDataFolder(id), meta.DataFilepath);
        Assert.DoesNotContain("###SaveGame", File.ReadAllText(meta.DataFilepath));

        DataManager.get.money.SetMoney(1f);
        DataManager.get.db.Inventory.Delete(DataManager.get.db.Inventory.Fill()[0]);
        Load(id);
        Assert.Equal(1234f, DataManager.get.money.GetMoney());
        Assert.Equal(3, (int)DataManager.get.saveGame.time);
        Assert.Equal(inventory, Inventory());

        bool removed = false;
        SaveGamedataManagerBase.get.RemoveGamedata(id, () => removed = true);
        Assert.True(removed);
        Assert.Null(SaveGamedataManagerBase.get.GetSavegameMeta(id));
        Assert.False(SaveGamedataManagerBase.get.ExistsAnySavegame());
        Assert.False(Directory.Exists(SaveGamedataManagerBase.get.GetDataFolder(id)));
    }

    [Fact]
    public void LoadingAMissingGameStartsANewGame()
    {
        Boot("first");
        float startMoney = DataManager.get.money.GetMoney();
        DataManager.get.money.SetMoney(startMoney + 500f);
        Assert.True(Save());

        byte[] data = new byte[] { 1 };
        SaveGamedataManagerBase.get.LoadGamedata("missing", bytes => data = bytes);
        Assert.Null(data);
        FileReadOp<string> read = null;
        FileManagerBase.get.ReadFileStringAsync(SaveGamedataManagerBase.get.GetDataFolder("missing") + "gamedata.sav", op => read = op);
        RunUntil(() => read != null && read.IsDone);
        Assert.True(read.IsError); // the file's absence, not an empty game
        Assert.Equal(EFileResult.FileNotFound, read.ResultCode);

        Load("missing");
        Assert.Equal(startMoney, DataManager.get.money.GetMoney());
        Assert.Null(SaveGamedataManagerBase.get.GetSavegameMeta("missing"));
        Assert.Equal("first", SaveGamedataManagerBase.get.GetMostRecentMeta().GameId);
    }

    [Fact]
    public void SavedTextureIsReadBackAndRemoved()
    {
        Boot("game");
        var saves = SaveGamedataManagerBase.get;
        var portrait = new Texture2D(3, 2);
        portrait.SetPixel(2, 1, Color.red);
        portrait.Apply();
        saves.SaveTexture("game", "portrait", "portrait", portrait);
        Assert.Equal(saves.GetDataFolder("game") + "portrait/portrait.png", saves.GetTexturePath("game", "portrait", "portrait"));
        saves.UnloadTexture("game", "portrait", "portrait");

        Texture2D loaded = null;
        saves.LoadTexture("game", "portrait", "portrait", t => loaded = t);
        Assert.NotNull(loaded);
        Assert.Equal(3, loaded.width);
        Assert.Equal(2, loaded.height);
        Assert.Equal(Color.red, loaded.GetPixel(2, 1));

        var image = new GameObject("icon").AddComponent<Image>();
        IconsManager.get.GetYoutuberIcon(YoutuberID.you, image);
        Assert.Same(loaded, image.sprite.texture);

        saves.RemoveTexture("game", "portrait", "portrait");
        Assert.Null(saves.GetTexture("game", "portrait", "portrait"));
        var fallback = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        saves.LoadPlayerPortrait(image, "game", fallback);
        Assert.Same(fallback, image.sprite);
    }
}
