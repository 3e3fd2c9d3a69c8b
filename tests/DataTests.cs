using System;
using System.IO;
using System.Text;
using DB;
using UnityEngine;
using Xunit;

// The data layer over the shipped data files: DAOLoader loads them through the real path.
public class DataTests : IDisposable
{
    public DataTests()
    {
        EngineHost.Reset();
        string root = Boot.FindRoot(AppContext.BaseDirectory);
        EngineHost.StreamingAssetsFolder = Path.Combine(root, "assets", "StreamingAssets");
        EngineHost.ResourcesFolder = Path.Combine(root, "assets", "Resources");
    }

    public void Dispose() => EngineHost.Reset();

    [Fact]
    public void SavedTablesSurviveALoadFormatLoadRoundTrip()
    {
        DAO db = DAOLoader.CreateNewDB();
        Assert.Equal(500, db.GameBalance.StartupMoneyDefault.value);
        db.SaveGame.Initialize();
        db.Inventory.Save(new DB.Inventory { id_item = "food_pizza", amount = 3, space = InventorySpace.Bag, position = 1 });
        db.Video.Save(new Video { title = "first\nvideo", state = VideoPublishState.Published, money = 12.5f, views = 300 });
        string saved = DAOLoader.SaveDBToString(db);
        Assert.DoesNotContain("###GameBalance", saved);

        DAO loaded = DAOLoader.LoadDBFromString(saved);
        Assert.Equal(saved, DAOLoader.SaveDBToString(loaded));
        Assert.Equal("first\nvideo", loaded.Video.Fill()[0].title);
        Assert.Equal(500, loaded.GameBalance.StartupMoneyDefault.value);
    }

    [Fact]
    public void ReadOnlyTableRefusesSave()
    {
        DAO db = DAOLoader.CreateNewDB();
        Assert.Throws<ArgumentException>(() => db.ItemData.Save(new ItemData()));
        Assert.NotNull(db.ItemData.GetByID("food_pizza"));
    }

    [Fact]
    public void PublishedVideoGainsViewsFollowersAndMoneyUntilItEnds()
    {
        DAO db = DAOLoader.CreateNewDB();
        var channel = new Channel { followers = 1000 };
        var video = new Video { state = VideoPublishState.Published, score = 9, publish_time = 10f, lastupdate_time = 10f };

        VideoDataChanges first = video.UpdateVideoStatus(11f, channel, db.GameBalance, null);
        Assert.False(first.statusChanged);
        Assert.True(first.viewsDelta > 0 && first.followersDelta > 0 && video.money > 0);
        Assert.Equal(first.viewsDelta, video.views);

        VideoDataChanges last = video.UpdateVideoStatus(video.endvideo_time, channel, db.GameBalance, null);
        Assert.True(last.statusChanged);
        Assert.Equal(VideoPublishState.Ended, video.state);
        Assert.Equal(video.views_followers + video.views_organic, video.views);
        Assert.Equal(video.money_hidden, video.money);
    }

    [Fact]
    public void SaveDBAndLoadDBRestoreAGame()
    {
        DAO db = DAOLoader.CreateNewDB();
        SaveGame game = db.SaveGame.Initialize();
        game.money = 1234f;
        game.current_town = Town.CityHall;
        byte[] data = DAOLoader.SaveDB(db);
        Assert.DoesNotContain("###SaveGame", Encoding.UTF8.GetString(data));

        DAO loaded = DAOLoader.LoadDB(data);
        Assert.Equal(1234f, loaded.SaveGame.GetByID(1).money);
        Assert.Equal(Town.CityHall, loaded.SaveGame.GetByID(1).current_town);
        Assert.Null(DAOLoader.LoadDB(new byte[] { 1, 2, 3 }));
    }

    [Fact]
    public void AddItemFillsStacksThenFreeSlotsAndRefusesAFullBag()
    {
        var manager = new GameObject("DataManager").AddComponent<DataManager>();
        manager.db = DAOLoader.CreateNewDB();
        manager.saveGame = manager.db.SaveGame.Initialize();
        manager.inventory = new InventoryManager();
        JsonUtility.FromJsonOverwrite("{\"maxItemStack\":5,\"settingsBagLevels\":[{\"numSlots\":2}]}", manager.inventory);
        ManagerSingleton<DataManager>.get = manager;
        InventoryDAO bag = manager.db.Inventory;

        Assert.True(bag.AddItem(new ItemID("food_pizza"), 7));
        Assert.Equal(new[] { 5, 2 }, bag.GetInventory(InventorySpace.Bag).ConvertAll(i => i.amount));
        Assert.True(bag.AddItem(new ItemID("food_pizza"), 2));
        Assert.Equal(new[] { 5, 4 }, bag.GetInventory(InventorySpace.Bag).ConvertAll(i => i.amount));
        Assert.False(bag.AddItem(new ItemID("food_cola")));
        Assert.False(bag.AddItem(new ItemID("no_such_item")));
        Assert.Equal(9, bag.GetOwnedAmount(new ItemID("food_pizza")));
        ManagerSingleton<DataManager>.get = null;
    }
}
