// The inventory as the project's prefabs hold it: the storage screen of the inventory states (bag and storage grids of item slots, each
// slot's menu of actions, the item info panel, the screen's own actions), and the item info and shortcut popups.
using MelroTia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class BootAssets
{
    // The storage screen of every inventory state; it follows the inventory's item events.
    static void Inventory()
    {
        var screen = Prefab<UIStorage>(nameof(UIStorage));
        screen.gameObject.AddComponent<Canvas>();
        screen.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        screen.data = (UIInventoryData)Resources.Load<GameStateUIStorage>("GameStates/GameStateUIInventory").Data;
        Set(screen, "item", Slot());
        foreach (var (space, x) in new[] { ("m_mainStorage", -1200f), ("m_alternateStorage", -600f), ("m_bagStorage", 400f) }) // side by side, as the stick moves
        {
            var grid = Child<RectTransform>(screen, space);
            grid.localPosition = new Vector3(x, 0f, 0f);
            var cells = Child<RectTransform>(grid, "Grid");
            Rows(cells, 5); // its slots in rows of five
            Set(screen, space, new UIInventoryBase.UIStorageSpace { gameObject = grid.gameObject, titleLocale = Child<LocaleTextReplacerTMP>(grid, "Title"),
                icon = Child<Image>(grid, "Icon"), anchorGrid = cells });
        }
        Set(Get<UIInventoryBase.UIStorageSpace>(screen, "m_mainStorage").titleLocale, "locale", new LocaleKey { key = "_name_storage" }); // the storage's title, which the code sets for the other spaces
        var actions = screen.gameObject.AddComponent<InventoryItemActions>();
        Set(actions, "inventory", screen);
        Set(screen, "invItemActions", actions);
        foreach (var (field, e) in new[] { ("addItemEvent", "newItemEvent"), ("removeItemEvent", "removedItemEvent"), ("inventoryUpdatedEvent", "inventoryUpdatedEvent") })
            Set(screen, field, Asset<ItemEvent>(EventName(e, typeof(ItemEvent))));
        Shortcuts(screen, "shortcuts");
        Events(Parts(screen));
        InfoPanel(Get<UIItemInfoPanel>(screen, "infoPanel"));
        foreach (var n in new[] { "GameStateUIInventory", "GameStateUIInventoryPC", "GameStateUIInventoryCooking", Constants.GameStateUIInventoryStorageSelect, Constants.GameStateUIInventoryHousingSelect })
            Resources.Load<GameStateUIStorage>("GameStates/" + n).LaunchScreen = screen;
    }

    // An item slot: its images, count and button (a click selects it as the mouse does), and the menu of its actions, whose buttons are
    // copies of a menu button prefab.
    static UIInventoryItem Slot()
    {
        var slot = Prefab<UIInventoryItem>("InventoryItem");
        slot.gameObject.AddComponent<RectTransform>();
        slot.gameObject.AddComponent<CanvasGroup>();
        slot.button = slot.gameObject.AddComponent<UIButtonBase>(); // the slot is its button, which the screen selects for a pad
        Set(slot.button, "_waitForAnimation", false); // no click animation that pauses the input: a pad's Submit on a slot may close the screen
        var menu = Set(slot, "contextualMenu", Child<UICommonContextualMenu>(slot, "contextualMenu"));
        var action = Prefab<UICommonContextualMenuButton>("ContextualMenuButton");
        Set(action, "m_button", action.gameObject.AddComponent<UIButtonBase>()); // a menu button is its button, which the menu links up and down
        Set(menu, "_button", Parts(action));
        Parts(menu, 0);
        menu.gameObject.SetActive(false);
        Parts(slot, 1);
        slot.boxedItemImage.gameObject.SetActive(false); // the new mark, shown on a slot whose item is new
        UnityEditor.Events.UnityEventTools.AddPersistentListener(slot.button.onClick, slot.OnClick_keyboard);
        return slot;
    }

    // An item info panel's texts and marks inside the parts the code shows and hides: the energy with its healthy marks, the render points, the
    // requirements.
    static void InfoPanel(UIItemInfoPanel panel)
    {
        foreach (var (part, inside) in new[] { ("energyInfoTxt", "energyInfoPanel"), ("notHealthyIcon", "energyInfoPanel"), ("healthyIcon", "energyInfoPanel"), ("renderInfoTxt", "renderInfoPanel"), ("extraInfoTxt", "extraInfoPanel") })
            panel.transform.Find(part).SetParent(Get<GameObject>(panel, inside).transform, false);
    }

    // A screen's shortcuts bar, whose buttons are copies of a button prefab (its label and its icon).
    static UICommonShortcuts Shortcuts(Component screen, string field)
    {
        var button = ShortcutButton();
        var shortcuts = Set(screen, field, Child<UICommonShortcuts>(screen, field));
        Set(shortcuts, "buttonPrefabLeft", Set(shortcuts, "buttonPrefab", Set(shortcuts, "buttonPrefab_keyboard", button)));
        return shortcuts;
    }

    // The UIManager prefab's item info popup (an item's info panel) and shortcut buttons popup (the four buttons an interactive shows, each
    // taking its action when clicked, as its key does).
    static void HomePopups(UIManager m)
    {
        var popups = Get<PopupPrefabsDictionary>(m.popups, "popupsList");
        var info = Prefab<UIItemInfo>("UIItemInfo");
        info.gameObject.AddComponent<Canvas>();
        popups[PopupType.UIItemInfo] = Parts(info);
        InfoPanel(Get<UIItemInfoPanel>(info, "_itemInfo"));
        var shortcuts = Prefab<UIShortcutsPopup>("UIShortcutsPopup");
        shortcuts.gameObject.AddComponent<Canvas>();
        foreach (var b in new[] { "buttonSouth", "buttonEast", "buttonNorth", "buttonWest" })
        {
            var button = Child<UICommonShortcutsButton>(shortcuts, b);
            Set(button, "_text", Child<TextMeshProUGUI>(button, "Text").gameObject.AddComponent<LocaleTextReplacerTMP>());
            Clickable(button, button.OnClick);
            Set(shortcuts, b, Parts(button, 0));
        }
        var box = Child<RectTransform>(shortcuts, "relationshipBox"); // shown by a story NPC: his hearts, name and icon, the marks of the day's talk, gift and photo
        Set(shortcuts, "relationshipBox", box.gameObject);
        popups[PopupType.UIShortcutButtons] = Parts(shortcuts);
        foreach (var part in new[] { "relationship", "relationshipName", "relationshipIcon", "alreadyTalked", "alreadyGifted", "alreadyPhoto" }) shortcuts.transform.Find(part).SetParent(box, false);
        Hearts(Get<UICommonRelationship>(shortcuts, "relationship"));
    }
}
