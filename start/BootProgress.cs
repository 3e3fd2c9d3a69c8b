// The network agency as the DataManager prefab holds it (who may join it as a collaborator, what is said on a badge given), and the minigames' screens and dishes.
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class BootAssets
{
    static void Network(NetworkManager m)
    {
        Set(m, "_minLevelToBeCollaborator", SocialRelationLevel.Friend);
        (m.DialogueAddCollaborator, m.DialogueRejectCollaborator, m.DialogueDismissCollaborator, m.DialogueNeverBeCollaborator) =
            (Dialogue("AddCollaborator"), Dialogue("RejectCollaborator"), Dialogue("DismissCollaborator"), Dialogue("NeverBeCollaborator"));
    }

    // The gym's state shows the exercise screen (a bar the player fills by tapping, with its tooltip over the player); the kitchen's, the
    // cooking screen and the dish it makes of ingredients no recipe fits; the graffiti wall's, its sprays' colours and its colour picker;
    // the beach dance's, its arrows, the dance and its trend, where the dancer stands and what he says after.
    static void Minigames()
    {
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateExerciseMinigame").LaunchScreen = Screen<UIExercise>();
        Get<GameObject>(Resources.Load<GameStateUIGeneric>("GameStates/GameStateExerciseMinigame").LaunchScreen, "addPointEffect").transform.SetParent(null, false); // a point's effect, a prefab the screen copies
        var cooking = Resources.Load<GameStateCookingSelectIngredients>("GameStates/GameStateCookingSelectIngredients");
        cooking.LaunchScreen = Screen<UICooking>();
        Object.DestroyImmediate(Get<UICookingItem>(cooking.LaunchScreen, "UIICookingItemPref").gameObject, true);
        var ingredient = Set(cooking.LaunchScreen, "UIICookingItemPref", Parts(Prefab<UICookingItem>("UICookingItem"))); // each ingredient's box (a template the screen copies): pointed at or selected, it is the one to add
        ingredient.gameObject.AddComponent<RectTransform>();
        var box = ingredient.gameObject.AddComponent<UIButtonBase>();
        UnityEditor.Events.UnityEventTools.AddPersistentListener(box.onEnter, ingredient.OnEnterItem);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(box.onExit, ingredient.OnExitItem);
        Rows(Get<Transform>(cooking.LaunchScreen, "UICookingItemsPanel"), 4); // the ingredients' boxes in rows of four
        Get<Slider>(cooking.LaunchScreen, "sliderAdecuacyPer").maxValue = 5f; // the recipe's fit in stars, up to five
        ShortcutButtons(Get<UICommonShortcuts>(cooking.LaunchScreen, "UIshortcuts")); // its shortcuts' labels: add, remove, cook, record, stream
        UI(cooking, null); // Cancel leaves the cooking for free roam
        cooking.defFoodResult = NewItem("food_dish", InventoryItemType.Food).gameObject.AddComponent<ItemActionFood>(); // what a cook makes when no recipe fits
        cooking.defFoodResult.energyIncrement = 20;
        var graffiti = Resources.Load<GameStateGraffitiPaint>("GameStates/GameStateGraffitiPaint");
        graffiti.sprayColors = new[] { ("spray_red", Color.red), ("spray_blue", Color.blue) }
            .Select(c => new GraffitiItemColors { sprayId = NewItem(c.Item1, InventoryItemType.Spray, 15).id, itemColor = c.Item2 }).ToArray();
        graffiti.uiGrafitiPrefab = Screen<UIGrafiti>();
        Set(graffiti.uiGrafitiPrefab, "gamepadIcons", new[] { EngineHost.CreatePrefab("GamepadIcon", graffiti.uiGrafitiPrefab.transform) });
        var colour = Get<UIGrafitiToggle>(graffiti.uiGrafitiPrefab, "grafitiTogglePrefab"); // a colour's toggle, clicked, picks it
        UnityEditor.Events.UnityEventTools.AddPersistentListener(colour.toggle.onValueChanged, colour.OnValueChanged);
        var dance = Resources.Load<GameStateUIBeachDanceGame>("GameStates/GameStateUIBeachDanceGame");
        var steps = Screen<UIBeachDanceGame>();
        Set(steps, "arrows", Enumerable.Range(0, (int)UIBeachDanceGame.ArrowType.MAX).Select(i => new UIBeachDanceGame.Arrow { type = (UIBeachDanceGame.ArrowType)i,
            image = EngineHost.CreatePrefab("Arrow" + i, steps.transform).AddComponent<Image>(), goodEffect = EngineHost.CreatePrefab("Good" + i, steps.transform),
            badEffect = EngineHost.CreatePrefab("Bad" + i, steps.transform) }).ToList());
        foreach (var hidden in Get<System.Collections.Generic.List<UIBeachDanceGame.Arrow>>(steps, "arrows").SelectMany(a => new[] { a.goodEffect, a.badEffect }).Append(Get<GameObject>(steps, "tutorialPanel")))
            hidden.SetActive(false); // a step's effects, shown on its hit or miss, and the tutorial, which nothing opens
        dance.LaunchScreen = steps;
        JsonUtility.FromJsonOverwrite("""{"point": {"val": "Port_DanceFloor", "scene": "Street_CityPort"}}""", dance);
        dance.allAvailableDances = new[] { new GameStateUIBeachDanceGame.DanceInfo { type = DanceID.ArmsUpArmsDown, trend = TrendName.GalaxyDisco } };
        (dance.dialogueOnGameWon, dance.dialogueOnGameLost) = (Dialogue("ZiggyDanceWon"), Dialogue("ZiggyDanceLost"));
    }

    // The cooking's videos, once the recording's are held: a cooking screenplay (the recording's one, whose situations and cards play in
    // it too), which the cooking's record shortcut records; the storage's item selection, whose trends a cooking stream takes.
    static void CookingVideos()
    {
        var gameplay = Resources.Load<Screenplay>("Screenplays/Gameplay");
        var cooking = Object.Instantiate(gameplay);
        (cooking.name, cooking.channelMode, cooking.trend, cooking.screenplayName) = ("Cooking", ChannelMode.Cooking, TrendName.PinneaplePizzaLover, new LocaleKey { key = "_screenplay_cooking" });
        EngineHost.RegisterResource("Screenplays/" + cooking.name, cooking);
        var node = Asset<UnlockableTrees.ScreenplayNodeData>("CookingNode"); // in the screenplays' tree, beside the recording's one
        Set(node, "screenplayUnlock", cooking);
        Set(screenplayTree, "rootNodes", Get<UnlockableTrees.NodeData[]>(screenplayTree, "rootNodes").Append(node).ToArray());
        foreach (var valid in Resources.LoadAll<ReactionEvent>("ReactionEvents").Select(r => r.screenplaysValid).Concat(Resources.LoadAll<Reaction>("Reactions").Select(r => r.screenplaysValid)).Where(v => v.Contains(gameplay)))
            valid.Add(cooking);
        Set(Resources.Load<GameStateCapturable>("GameStates/GameStateCapturableCooking"), "screenplays", new System.Collections.Generic.List<Screenplay> { cooking });
        Resources.Load<GameStateCookingSelectIngredients>("GameStates/GameStateCookingSelectIngredients").seldata =
            Resources.Load<GameStateCaptureVideoPrepare>("GameStates/GameStateCaptureVideoPrepare").selectionData;
    }

    // An item's prefab (addressable under Items/ and its id), at its price (as in the item data).
    static Item NewItem(string id, InventoryItemType type, int price = 0)
    {
        var item = EngineHost.CreatePrefab(id).AddComponent<Item>();
        JsonUtility.FromJsonOverwrite($"{{\"id\": {{\"val\": \"{id}\"}}, \"itemType\": \"{type}\", \"price\": {price}}}", item);
        EngineHost.CreatePrefab("Cosmetic", item.transform);
        EngineHost.RegisterResource("Items/" + id, item.gameObject);
        return item;
    }

    // A screen prefab: its canvas and its blank parts.
    internal static T Screen<T>() where T : UIScreen
    {
        var screen = Prefab<T>(typeof(T).Name);
        screen.gameObject.AddComponent<Canvas>();
        screen.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        return Events(Parts(screen));
    }
}
