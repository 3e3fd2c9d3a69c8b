// The drone as the project holds it: its repair mission, the drone store's screen and shop counter, the drone app (its screen and its
// button on the phone) and the home's bench where a broken drone is repaired.
using System.Collections.Generic;
using System.Linq;
using MelroTia.APP.UI.Store;
using MelroTia.UI;
using UnityEngine;

public static partial class BootAssets
{
    // The drone's repair mission, under Resources "Missions/": opened when the drone breaks in bad weather, completed when it is
    // repaired (both by the drone's own code). A new one for each boot.
    static MissionLogic repairDrone;

    static MissionLogic RepairDroneMission()
    {
        return repairDrone = Mission<MissionLogic>("MissionRepairDrone", MissionType.Secondary); // with its texts' keys, as the HUD's box and the quests screen show
    }

    // The drone store (its housings and its features to buy) and the drone app (the drone's name, to change, and its housings to wear),
    // which the phone opens with its own button.
    static void DroneScreens()
    {
        var store = Prefab<UIDronStore>(nameof(UIDronStore));
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIDroneStore").LaunchScreen = DroneSections(store);
        FeatureSection(store);
        var app = Prefab<UIDron>(nameof(UIDron));
        var housings = Set(app, "UISkin", Get<List<DroneStoreSection>>(DroneSections(app), "_storeSections")[0].Behaviour);
        var popup = Set(app, "changeNamePopUp", Child<UIAlertInputTextPopup>(app, "changeNamePopUp"));
        Shortcuts(popup, "_shortcuts");
        Parts(popup, 1);
        Unreached(Get<TMPro.TMP_InputField>(popup, "_inputField")); // the name's button (which opens its field) and, right of it, the dice, as the stick moves
        Get<UIButtonBase>(popup, "_randomButton").transform.localPosition = new Vector3(400f, 0f, 0f);
        Events(Parts(app));
        housings.transform.SetParent(Get<UINavigableGroup>(app, "UINavigableMain").transform, false); // in the group the app takes off the stick while the name box shows
        var state = Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIDroneMemory");
        state.LaunchScreen = app;
        PhoneApp(state.name, "_ui_mobile_app_drone");
    }

    // One more app on the phone's menu: its button opens the app's state, back to the phone on cancel (also after a screen the app opened).
    static void PhoneApp(string state, string name)
    {
        Resources.Load<GameStateUIGeneric>("GameStates/" + state).PlayerStateOnCancel = "GameStateUIMobile";
        var mobile = Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIMobile").LaunchScreen;
        var menu = Get<UIMobileMenuPanel>(mobile, "m_menuPanel");
        var button = Parts(Child<UIMobileButton>(menu, state), 1, new Dictionary<System.Type, Component> { [typeof(UIMobile)] = mobile });
        Set(menu, "_buttons", Get<MobileButtonData[]>(menu, "_buttons").Append(new MobileButtonData { Button = button.bttn, UIMobileButton = button, GameStateUI = state,
            appName = new LocaleKey { key = name } }).ToArray());
    }

    // A drone screen's canvas, back shortcut and housing section: a button per housing (copies of a button prefab with its label and
    // icon) and the drone's preview.
    static T DroneSections<T>(T screen) where T : UIDronStore
    {
        screen.gameObject.AddComponent<Canvas>();
        screen.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        Shortcuts(screen, "_shortcuts");
        var housings = Child<UIDronSectionSkin>(screen, "Housings");
        var button = Prefab<UIButtonBase>("HousingButton");
        Child<TMPro.TextMeshProUGUI>(button, "Label");
        Child<UnityEngine.UI.Image>(button, "Icon");
        Set(housings, "_prefabButton", button);
        Column(Set(housings, "_anchor", Child<RectTransform>(housings, "_anchor")), button, 120f); // the housings in a column, as the stick moves
        var preview = Set(housings, "_preview", Child<UIDronRawImage>(housings, "Preview"));
        Parts(Get<SteadyCamController>(Parts(preview, 0), "_prefabSteadyCam"), 0); // its camera rig, the drone's copy under its anchor
        Parts(housings, 2);
        Set(screen, "_storeSections", new List<DroneStoreSection> { new() { Section = EDroneStoreSection.Housing, Behaviour = housings } });
        return screen;
    }

    // The drone store's feature section: a box per feature (a copy of a box prefab, its icon greyed or not), the focused one's name, text
    // and price.
    static void FeatureSection(UIDronStore store)
    {
        var features = Parts(Child<UIDronSectionMod>(store, "Features"), 2);
        Get<UnityEngine.UI.Image>(Get<UIDronModBox>(features, "_prefabBox"), "_icon").sprite = new Sprite { name = "Feature" };
        Get<List<DroneStoreSection>>(store, "_storeSections").Add(new() { Section = EDroneStoreSection.Feature, Behaviour = features });
    }

    // What the scene holds of the drone: the drone store's counter in the city centre (its housings and, at its side, its features, open
    // from the first developer day), the bench at home where a broken drone is mended.
    static void DronePlaces(SceneConfig config)
    {
        if (config.sceneType == SceneType.Street_CityCenter)
        {
            var counter = Interactive<InteractiveContextualCustom>("DroneStore", new Vector3(-10f, 0f, 0f), "_ui_shortcuts_drone_store");
            var store = counter.gameObject.AddComponent<DroneStore>();
            JsonUtility.FromJsonOverwrite("""{"dronStoreActiveVar": {"val": "drone_store_active"}}""", store);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(counter, "OnExecuteEvent"), store.OpenHousingStore);
            var features = Interactive<InteractiveContextualCustom>("DroneFeatureStore", new Vector3(-10f, 0f, -3f), "_ui_shortcuts_drone_store");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(features, "OnExecuteEvent"), store.OpenFeatureStore);
        }
        else if (config.sceneType == SceneType.Home_Basic)
        {
            var repair = Asset<VisualLogic>("DroneRepair");
            var entry = repair.AddNode<EntryInteractionNode>();
            entry.interactionType = InteractionType.Interact;
            var mend = repair.AddNode<DroneStateAction>();
            mend.State = ItemState.Fine;
            entry.GetOutputPort("next").Connect(mend.GetInputPort("Previous"));
            Interactive<InteractiveContextualLogic>("DroneBench", new Vector3(-3f, 0f, 0f), "_ui_shortcuts_repair_drone").logic = repair;
        }
    }
}
