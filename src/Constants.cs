// Names the house editor passes around: game states, the home exit anchor, locale keys and variables.
public static class Constants
{
    public const string Empty = "";
    public const string GameStateIdle = "GameStateIdle";
    public const string GameStateUIInventoryStorageSelect = "GameStateUIInventoryStorageSelect";
    public const string GameStateUIInventoryHousingSelect = "GameStateUIInventoryHousingSelect";
    public const string Home_Basic_Exit = "Home_Basic_Exit";
    public const string intro_house_edit_enabled = "intro_house_edit_enabled";
    public const string intro_interactives_home_exit_enabled = "intro_interactives_home_exit_enabled";
    public const string _name_bag = "_name_bag";
    public const string _name_storage = "_name_storage";
    public const string _ui_change_house_lights = "_ui_change_house_lights";
    public const string _ui_change_house_lights_off = "_ui_change_house_lights_off";
    public const string _ui_shorcuts_housing_add_furniture = "_ui_shorcuts_housing_add_furniture";
    public const string _ui_shortcuts_back = "_ui_shortcuts_back";
    public const string _ui_shortcuts_cancel = "_ui_shortcuts_cancel";
    public const string _ui_shortcuts_furniture_purchase = "_ui_shortcuts_furniture_purchase";
    public const string _ui_shortcuts_item_return_catalogue = "_ui_shortcuts_item_return_catalogue";
    public const string _ui_shortcuts_item_return_storage = "_ui_shortcuts_item_return_storage";
}
