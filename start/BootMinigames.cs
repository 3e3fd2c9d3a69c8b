// The minigames' places as the project's scenes hold them: the bar's darts corner and fight arcade, the gym's machine, the port's dance
// floor, the city centre's graffiti wall; and the cooking's kitchen workbench, ingredients and recipe.
using System.Linq;
using MelroTia.UI;
using UnityEngine;

public static partial class BootAssets
{
    // Ingredients (pizza and cola, each with its cooking value) and the pizza recipe book: its cooking style's one recipe wants an
    // ingredient of the pineapple pizza trend and makes a pizza. The kitchen's inventory offers its food to cook. The kitchen is a
    // workbench (bought in the skills app, put down at home, where the first house has room for a fifth workbench): its shortcuts cook,
    // or put the food the player holds in its storage.
    static void Cooking()
    {
        var workbench = Workbench("workbench_cooking", DB.FurnitureItemType.WorkbenchCooking, 2);
        var store = workbench.gameObject.AddComponent<ItemActionWorkbench>();
        JsonUtility.FromJsonOverwrite("""{"spaceForEquippedItemStore1": "WorkbenchCooking", "equippedItemTypeStore1": "Food", "spaceForEquippedItemStore2": "WorkbenchCooking", "equippedItemTypeStore2": "Ingredient"}""", store);
        var actions = Interactive<InteractiveMultipleContextualCustom>(workbench, null, ("InteractionSouth", "_ui_shortcuts_cook", workbench.gameObject.AddComponent<ItemActionWorkbenchCooking>().ShowStorage),
            ("InteractionEast", "_ui_workbench_store_food", store.StoreEquippedItem));
        (actions._actions[1].onlyEmptyHands, actions._actions[1].requiresItem) = (false, true); // with the food in hand
        foreach (var (id, value) in new[] { ("food_pizza", 10), ("food_cola", 4) })
            Resources.Load<GameObject>("Items/" + id).AddComponent<CookingItem>().value = value;
        var style = NewItem("recipe_pizza", InventoryItemType.Recipe, 20).gameObject.AddComponent<CookingStyleItem>();
        var cheese = new Ingredient();
        Set(cheese, "idealTrend", TrendName.PinneaplePizzaLover);
        style.recipes = new[] { new Recipe { name = new LocaleKey { key = "_recipe_pizza" }, cookingStyle = style, ingredients = new[] { cheese },
            TrendNames = new System.Collections.Generic.List<TrendName> { TrendName.PinneaplePizzaLover },
            foodResult = Resources.Load<GameObject>("Items/food_pizza").GetComponent<ItemActionFood>() } };
        var kitchen = Resources.Load<GameStateUIStorage>("GameStates/GameStateUIInventoryCooking");
        (kitchen.CanOnlySelectItems, kitchen.AltStorageAvailable, kitchen.AltStorage) = (true, true, InventorySpace.WorkbenchCooking);
    }

    static void MinigamePlaces(SceneConfig config)
    {
        switch (config.sceneType)
        {
            case SceneType.Shop_Bar_Summoners:
                DartsCorner(new Vector3(10f, 0f, 0f));
                Arcade(new Vector3(-10f, 0f, 0f));
                break;
            case SceneType.Shop_Gym_FitGym:
                var gym = Interactive<InteractiveContextualCustom>("Gym", new Vector3(5f, 0f, 0f), "_ui_shortcuts_exercise");
                UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(gym, "OnExecuteEvent"), gym.gameObject.AddComponent<InteractiveExercise>().StartExerciseMinigame);
                break;
            case SceneType.Street_CityPort:
                new GameObject("Port_DanceFloor").AddComponent<WalkPoint>().transform.position = new Vector3(20f, 0f, 0f);
                Set(Interactive<InteractiveContextualChangeState>("DanceFloor", new Vector3(18f, 0f, 0f), "_ui_shortcuts_dance"), "destinationState", "GameStateUIBeachDanceGame");
                break;
            case SceneType.Street_CityCenter:
                GraffitiWall(new Vector3(0f, 0f, 10f));
                break;
        }
    }

    // The darts corner: the spot to throw from (its state finds the board beside it) and the board with its screen, darts, camera,
    // light and sounds.
    static void DartsCorner(Vector3 at)
    {
        var corner = new GameObject("DartsCorner");
        corner.SetActive(false);
        corner.transform.position = at;
        var spot = new GameObject("DartsSpot");
        spot.transform.SetParent(corner.transform, false);
        spot.AddComponent<BoxCollider>().isTrigger = true;
        Set(spot.AddComponent<InteractiveGameState>(), "_nextState", "GameStatePlayDarts");
        var board = new GameObject("DartBoard");
        board.transform.SetParent(corner.transform, false);
        board.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        var darts = board.AddComponent<Darts>();
        var screen = Screen<UIMinigamesDarts>();
        screen.dardos = Enumerable.Range(0, darts.numDarts).Select(i => EngineHost.CreatePrefab("Dart" + i, screen.infoPanel.transform)).ToArray(); // the darts left, as icons
        // Each text in its panel: the darts left and the score while playing, a dart's points as it scores, the final score at the end.
        foreach (var (text, panel) in new[] { (screen.darts, screen.infoPanel), (screen.score, screen.infoPanel), (screen.scoreShow, screen.pointsPanel), (screen.textScore, screen.pointsPanel), (screen.textFinalScore, screen.resultPanel) })
            text.transform.SetParent(panel.transform, false);
        screen.pointsPanel.SetActive(false); // a dart's points, shown as it scores
        darts.uiPrefab = screen;
        darts.soundManager = Sounds(board, "DartsSounds", 1f, Audio("darthit", 0.3f), Audio("swosh", 0.5f));
        darts.dartStartPos = new GameObject("DartStart").transform;
        darts.dartStartPos.SetParent(board.transform, false);
        darts.dartStartPos.localPosition = new Vector3(0f, 0f, -2f);
        darts.dartPrefab = EngineHost.CreatePrefab("Dart");
        darts.dartPrefab.AddComponent<Rigidbody>();
        darts.dartPrefab.AddComponent<BoxCollider>().size = new Vector3(0.02f, 0.02f, 0.15f);
        darts.markBallPrefab = EngineHost.CreatePrefab("MarkBall");
        (darts.virtualCamera, darts.pointLight) = (new GameObject("DartsCam"), new GameObject("DartsLight"));
        darts.virtualCamera.transform.SetParent(board.transform, false);
        darts.pointLight.transform.SetParent(board.transform, false);
        darts.gameFinishEvent = Asset<DartsGameFinishedEvent>(EventName("gameFinishEvent", typeof(DartsGameFinishedEvent)));
        (darts.startingForceSpeed, darts.forceMagnitude, darts.startingAngle, darts.startOffset) = (5f, 2f, 5f, -0.18f);
        (darts.anglePositionSpeed, darts.anglePositionAmplitude) = (3f, 6f);
        corner.SetActive(true);
    }

    // The fight arcade: its machine (the player against the bot, on the bar's monitor: attack and defence shortcuts, the winner's
    // message), the seats' lockers.
    static void Arcade(Vector3 at)
    {
        var arcade = new GameObject("ArcadeAFK");
        arcade.SetActive(false);
        var machine = Interactive<InteractiveContextualChangeState>("ArcadeMachine", at, "_ui_shortcuts_play");
        Set(machine, "destinationState", "GameStateMinigameAFK");
        machine.transform.SetParent(arcade.transform, true);
        var controller = Events(arcade.AddComponent<FightGameAFKController>());
        JsonUtility.FromJsonOverwrite("""
            {"fighterData": {"lifeMaxAmount": 3, "attackData": {"coldDownDuration": 0.2, "delayDuration": 0.3, "effectData": {"damege": 1, "stunDuration": 0.1}},
                             "defenseData": {"coldDownDuration": 1, "delayDuration": 0.1, "effectData": {"duration": 1, "percentValid": 0.5}}},
             "difficulty_bot": 0.5}
            """, controller);
        Set(controller, "interactiveContextual", machine);
        var monitor = Screen<UIMonitorAFK>();
        Shortcuts(monitor, "UIShortcuts");
        Set(controller, "uiMonitorScreenPref", monitor);
        foreach (var locker in new[] { "areaP1andP2Locker", "areaP2Locker", "chairP2Locker" })
        {
            var blocker = new GameObject(locker);
            blocker.transform.SetParent(arcade.transform, false);
            Set(controller, locker, blocker);
        }
        arcade.SetActive(true);
    }

    // The graffiti wall: where the player stands to paint (its anchor holds the painter: its canvas and cursor) and the trend it makes.
    static void GraffitiWall(Vector3 at)
    {
        var wall = Interactive<InteractiveContextualChangeState>("GraffitiWall", at, "_ui_shortcuts_paint");
        Set(wall, "destinationState", "GameStateGraffitiPaint");
        var anchor = new GameObject("GraffitiAnchor").AddComponent<PositionAnchor>();
        anchor.transform.SetParent(wall.transform, false);
        Set(wall, "positionAnchor", anchor);
        var spot = new GameObject("Painter");
        spot.SetActive(false);
        spot.transform.SetParent(anchor.transform, false);
        var painter = spot.AddComponent<GraffitiPainter>();
        (painter.emptyTexture, painter.brushTexture) = (new Texture2D(8, 8), new Texture2D(4, 4));
        painter.quadRend = spot.AddComponent<MeshRenderer>();
        painter.quadRend.material = new Material(Shader.Find("Unlit/Texture")) { name = "Wall" };
        painter.quadCursor = new GameObject("Cursor").transform;
        painter.quadCursor.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Color")) { name = "Cursor" };
        painter.quadCursor.SetParent(spot.transform, false);
        painter.graffityTrend = new GameObject("GraffitiTrend"); // the graffiti's trend, shown once a painting ends (the state's finished painting event)
        painter.graffityTrend.SetActive(false);
        painter.graffityTrend.transform.SetParent(wall.transform, false);
        painter.graffityTrend.AddComponent<MeshRenderer>();
        painter.graffityTrend.AddComponent<InterestObject>().trends = new System.Collections.Generic.List<TrendName> { TrendName.Graffiti };
        painter.EndGraffity = Get<GameEvent>(Resources.Load<GameStateGraffitiPaint>("GameStates/GameStateGraffitiPaint"), "finishedPaintingEvent");
        spot.SetActive(true);
    }
}
