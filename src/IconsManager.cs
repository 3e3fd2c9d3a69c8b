/*
 * Looks up UI sprites in serialized SpriteAtlas assets. Most lookups build a sprite name from a
 * fixed prefix, a lowercased enum name and sometimes a suffix, then register the result with
 * MemoryTracker under this instance's ID. Gamepad glyphs come from one atlas chosen by
 * SetIconPack, which reads the current Gamepad's display name and manufacturer during
 * initialization and falls back to the keyboard atlas. Youtuber portraits come from four places:
 * the save-data manager, two randomized atlases, the drone or the NPC manager. Every name-building
 * method shares the single StringBuilder declared at the end of the class and clears it before
 * writing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using MelroTia;
using UnityEngine.UI;
using UnityEngine.U2D;
using Sirenix.OdinInspector;
using MelroTia.SavedataSystem.Internal;
using DB;
using UnityEngine.Networking;
using TMPro;
using MelroTia.SavedataSystem;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

/// <summary>
/// The singleton base calls InitializeImpl, which selects the gamepad icon atlas before signalling
/// completion.
/// </summary>
public class IconsManager : ManagerSingleton<IconsManager>
{
    private const string KEY_UNDERSCORE = "_";
    private const string KEY_ICON_UNDERSCORE = "icon_";
    private const string KEY_UNDERSCORE_ICON = "_icon";
    private const string KEY_BIG = "big_";
    private const string KEY_SMALL = "small_";
    /// <summary>
    /// Removed from a video game's texture name in GetBackgroundAdIcon before the advert name is
    /// built.
    /// </summary>
    private const string KEY_GAMECASE = "gamecase_";
    private const string KEY_ADVERT = "anuncio_";
    private const string KEY_BACKGROUND = "_fondo";
    /// <summary>
    /// In GetBackgroundAdIcon, renderers whose name contains this text are skipped when looking for
    /// a video game's texture.
    /// </summary>
    private const string KEY_HOUSE = "House";

    private const string KEY_HEART_ICON = "gui_sprite_profile_hearth_icon";

    private const string KEY_COMMON_CARDFRAME_ICON = "sprite_gui_common_cardframes_";

    private const string KEY_SOCIAL_RELATION_ICON = "icon_64_relacion_";

    private const string KEY_INVENTORY_SPACE_ICON = "sprite_gui_inventoryspace_";

    private const string KEY_INVENTORY_ITEM_TYPE_ICON = "inventory_item_type_atlas_";

    private const string KEY_COMMON_TREND_ICON = "sprite_gui_common_trendsIcons_";
    
    private const string KEY_DRONE_FEATURE_ICON = "dronefeature_";

    private const string KEY_WEATHER_ICON = "weather_";

    private const string KEY_WEATHER_NIGHT_ICON = "weather_night_icon";

    private const string KEY_SEASON_ICON = "season_";

    private const string KEY_CHANNEL_ICON = "channel_";

    private const string KEY_NETWORK_ICON = "network_upgrade_";

	private const string KEY_COMMON_DANCE_ICON = "sprite_gui_common_dance_";

    private const string KEY_YOUTUBER_TIER_ICON = "gui_sprite_youtubertier_";

    private const string KEY_LOGOS_ICON = "logos_";

    private const string KEY_VIDEO_EFFECT_ICON = "videoeffect_";

    private const string KEY_WORLDMAP_ICON = "sprite_gui_worldmap_iconosmapa_";

    private const string KEY_WORKBENCH_ICON = "sprite_gui_common_workbench_atlas_";

    [SerializeField]
    private SpriteAtlas socialRelations;

    /// <summary>
    /// This atlas and the next three are the gamepad glyph sets; SetIconPack copies one of them
    /// into currentGamepadIcons.
    /// </summary>
    [SerializeField]
    private SpriteAtlas gamepadIconsXbox;

    [SerializeField]
    private SpriteAtlas gamepadIconsSwitch;

    [SerializeField]
    private SpriteAtlas gamepadIconsPlaystation;

    [SerializeField]
    private SpriteAtlas gamepadIconsKeyboard;

    [SerializeField]
    private SpriteAtlas trendIcon;

    [SerializeField]
    private SpriteAtlas droneFeaturesIcons;

    [SerializeField]
    private SpriteAtlas weatherIcons;

    [SerializeField]
    private SpriteAtlas seasonIcons;

    [SerializeField]
    private SpriteAtlas channelIcons;

    [SerializeField]
    private SpriteAtlas networkIcons;

    [SerializeField]
    private SpriteAtlas inventorySpaceIcons;

    [SerializeField]
    private SpriteAtlas videoEffectIcons;

	[SerializeField]
    private SpriteAtlas dancesIcons;

    [SerializeField]
    private SpriteAtlas youtuberLevelsIcons;

    /// <summary>
    /// Searched only by the five fixed face names in GetSubscribersEngagementIcon, not by a built
    /// key.
    /// </summary>
    [SerializeField]
    private SpriteAtlas subscribersEngagementIcons;

    /// <summary>
    /// This atlas and the next are copied once into the random youtuber sprite arrays and then
    /// indexed by randomID.
    /// </summary>
    [SerializeField]
    private SpriteAtlas randomMaleYoutuberIcons;

    [SerializeField]
    private SpriteAtlas randomFemaleYoutuberIcons;

    [SerializeField]
    private SpriteAtlas brandIcons;

    [SerializeField]
    private SpriteAtlas worldmapIcons;

    [SerializeField]
    private SpriteAtlas inventoryItemTypeIcons;

    [SerializeField]
    private SpriteAtlas cardFrameIcons;

    [SerializeField]
    private SpriteAtlas profileIcons;

    [SerializeField]
    private SpriteAtlas workbenchTypeIcons;

    /// <summary>
    /// Serves both the shuffled overlay sequence and direct lookups by name.
    /// </summary>
    [SerializeField]
    private SpriteAtlas miniatureOverlayImages;

    [SerializeField]
    private SpriteAtlas storeIcons;

    [SerializeField]
    private SpriteAtlas challengeTypesIcons;

    [SerializeField]
    private SpriteAtlas badgesAtlas;


    public Sprite iconTrendTooltip;
    public Sprite iconSleepTooltip;
    /// <summary>
    /// Shown for the drone in GetYoutuberIcon when the drone reports no icon of its own.
    /// </summary>
    public Sprite brokenDroneIcon;

    public Sprite hackedMiniature;

    /// <summary>
    /// Stays null until the first YoutuberID.Random request fills it from its atlas; later requests
    /// reuse the array.
    /// </summary>
    private Sprite[] randomMaleYoutuberSprites;

    private Sprite[] randomFemaleYoutuberSprites;
    /// <summary>
    /// Built on the first overlay request and reshuffled in place whenever GetOverlay is asked for
    /// index 0.
    /// </summary>
    private List<Sprite> miniatureOverlaySprites;

    /// <summary>
    /// Stays null until SetIconPack runs; both GetGamepadIcon overloads return null while it is
    /// null.
    /// </summary>
    private SpriteAtlas currentGamepadIcons;

    /// <summary>
    /// The callback is invoked synchronously right after the atlas is chosen, so dependents can
    /// request glyphs immediately.
    /// </summary>
    protected override void InitializeImpl(System.Action _onFinished)
    {
        SetIconPack();
        if (_onFinished != null)
        {
            _onFinished();
        }
    }

    /// <summary>
    /// Suffixes are appended in a fixed order, so a big empty heart resolves to
    /// "gui_sprite_profile_hearth_icon_empty_big". A big filled heart is
    /// "gui_sprite_profile_hearth_icon_big".
    /// </summary>
    public Sprite GetHeartIcon(bool bigHeart, bool foreground)
    {
        _sb.Clear();
        _sb.Append(KEY_HEART_ICON);
        if (!foreground)
            _sb.Append("_empty");
        if (bigHeart)
            _sb.Append("_big");

        Sprite sprite = profileIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// The tier name is lowercased, so the tier's enum name must match the lowercase ending of a
    /// sprite in the card frame atlas.
    /// </summary>
    public Sprite GetCardFrameIcons(ReactionTier tier)
    {
        _sb.Clear();
        _sb.Append(KEY_COMMON_CARDFRAME_ICON);
        _sb.Append(tier.ToString().ToLower());
        Sprite sprite = cardFrameIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    public Sprite GetSocialRelationsIcon(SocialRelationLevel level)
    {
        _sb.Clear();
        _sb.Append(KEY_SOCIAL_RELATION_ICON);
        _sb.Append(level.ToString().ToLower());
        Sprite sprite = socialRelations.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    public Sprite GetInventorySpaceIcon(InventorySpace space)
    {
        _sb.Clear();
        _sb.Append(KEY_INVENTORY_SPACE_ICON);
        _sb.Append(space.ToString().ToLower());
        Sprite sprite = inventorySpaceIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// Builds "icon_" plus the lowercased enum name and looks it up in the active glyph atlas.
    /// Unlike most getters, it makes no MemoryTracker record.
    /// </summary>
    public Sprite GetGamepadIcon(EIcon icon, bool invertButtons = false)
    {
        if (currentGamepadIcons != null)
        {
            _sb.Clear();
            _sb.Append(KEY_ICON_UNDERSCORE);
            _sb.Append(icon.ToString().ToLower());
            return currentGamepadIcons.GetSprite(_sb.ToString());
        }

        return null;
    }

    /// <summary>
    /// While a controller is active, only binding 0 is read. Otherwise the bindings are scanned for
    /// the first one on the "Keyboard" layout. If none matches, the path of the last binding
    /// examined is returned. The result is empty when there are no bindings or when the
    /// InputManager singleton is missing and no keyboard binding yields a path.
    /// </summary>
    private string GetCurrentPath(UnityEngine.InputSystem.InputAction inputAction)
    {
        string deviceLayoutName;
        string controlPath = string.Empty;

        if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive)
        {
            inputAction.GetBindingDisplayString(0, out deviceLayoutName, out controlPath);

            if (string.IsNullOrEmpty(controlPath))
            {
                return string.Empty;
            }

            return controlPath;
        }
        else
        {
            for (int i = 0; i < inputAction.bindings.Count; i++)
            {
                inputAction.GetBindingDisplayString(i, out deviceLayoutName, out controlPath);

                if (deviceLayoutName == "Keyboard")
                {
                    if (string.IsNullOrEmpty(controlPath))
                    {
                        return string.Empty;
                    }

                    return controlPath;
                }
            }

            if (string.IsNullOrEmpty(controlPath))
            {
                return string.Empty;
            }

            return controlPath;
        }
    }

    /// <summary>
    /// Resolves a glyph in three stages: fixed names for interact, submit, navigate and cancel
    /// actions; otherwise the action's binding path; then face-button names if the result is still
    /// blank. Slashes are removed and the name lowercased, so a path such as "dpad/up" is looked up
    /// as "icon_dpadup".
    /// </summary>
    public Sprite GetGamepadIcon(UnityEngine.InputSystem.InputAction inputAction, bool invertButtons = false)
    {
        string controlPath = string.Empty;

        if (inputAction == InputManager.inputs.Walking.Interact || inputAction == InputManager.inputs.UI.Click)
        {
            controlPath = "interact";
        }

        // "submit" is used only when an InputManager exists and no controller is active. A missing
        // InputManager falls to "interact".
        if (inputAction == InputManager.inputs.UI.Submit || inputAction == InputManager.inputs.UI.TapClick)
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                controlPath = "submit";
            }
            else
            {
                controlPath = "interact";
            }
        }

        // Once the first stage has chosen a name, the second stage is skipped entirely.
        if (controlPath != "")
        {

        }
        else
        {
            // Navigate keeps "navigate", because the chain below only queries bindings while
            // controlPath is still empty.
            if (inputAction == InputManager.inputs.UI.Navigate)
            {
                controlPath = "navigate";
            }

            if (inputAction == InputManager.inputs.UI.Cancel || inputAction == InputManager.inputs.UI.CancelClick)
            {
                controlPath = "cancel";
            }
            else if(inputAction == InputManager.inputs.UI.Submit)
            {
                controlPath = "buttonSouth";
            }
            else if (string.IsNullOrEmpty(controlPath) || string.IsNullOrWhiteSpace(controlPath))
            {
                // Every action without a fixed name is resolved from its current bindings.
                controlPath = GetCurrentPath(inputAction);
            }
        }

      
        // Used only when the bindings produced nothing. Actions not listed here keep an empty name
        // and are looked up as plain "icon_".
        if (string.IsNullOrEmpty(controlPath) || string.IsNullOrWhiteSpace(controlPath))
        {
            if (inputAction == InputManager.inputs.Walking.InteractionSouth || inputAction == InputManager.inputs.Walking.Interact || inputAction == InputManager.inputs.UI.Click || inputAction == InputManager.inputs.UI.TapClick)
            {
                controlPath = "buttonSouth";
            }
            else if (inputAction == InputManager.inputs.Walking.InteractionEast || inputAction == InputManager.inputs.UI.CancelClick || inputAction == InputManager.inputs.Walking.Cancel)
            {
                controlPath = "buttonEast";
            }
            else if (inputAction == InputManager.inputs.Walking.InteractionNorth || inputAction == InputManager.inputs.UI.AlternateButton1)
            {
                controlPath = "buttonNorth";
            }
            else if (inputAction == InputManager.inputs.Walking.InteractionWest  || inputAction == InputManager.inputs.UI.AlternateButton2)
            {
                controlPath = "buttonWest";
            }
            else if (inputAction == InputManager.inputs.Walking.OpenMission)
            {
                controlPath = "rightStickPress";
            }
        }
        

        if (currentGamepadIcons != null)
        {
            _sb.Clear();
            _sb.Append(KEY_ICON_UNDERSCORE);
            _sb.Append(controlPath.Replace("/", "").ToLower());
            Sprite spriteToReturn = currentGamepadIcons.GetSprite(_sb.ToString());
            // SpriteAtlas.GetSprite returns null for an unknown name. The miss is logged with the
            // built name and the atlas sprite count, and null is still returned.
            if(spriteToReturn == null)
            {
                Debug.LogError("Didnt' find sprite = " + _sb.ToString());
                Debug.LogError("Sprite count = " + currentGamepadIcons.spriteCount.ToString());
                Sprite[] spr = new Sprite[currentGamepadIcons.spriteCount];
                currentGamepadIcons.GetSprites(spr);
            }
            return spriteToReturn;
        }

        return null;
    }

    /// <summary>
    /// Item, ItemDescriptor, Action and Event trends are keyed by their sub_type; every other trend
    /// is keyed by its type.
    /// </summary>
    public Sprite GetTrendIcon(DB.TrendData trend)
    {
        _sb.Clear();
        _sb.Append(KEY_COMMON_TREND_ICON);
        Sprite sprite;
        if (trend.type == TrendType.Item || trend.type == TrendType.ItemDescriptor || trend.type == TrendType.Action || trend.type == TrendType.Event)
        {

            _sb.Append(trend.sub_type.ToString().ToLower());
            sprite = this.trendIcon.GetSprite(_sb.ToString());
        }
        else
        {
            _sb.Append(trend.type.ToString().ToLower());
            sprite = this.trendIcon.GetSprite(_sb.ToString());
        }

        MemoryTracker.AddRecord(GetInstanceID(), sprite);

        return sprite;

    }

    /// <summary>
    /// Builds "dronefeature_&lt;feature&gt;_icon" with the feature name lowercased.
    /// </summary>
    public Sprite GetDroneFeatureIcon(DroneFeature droneFeature)
    {
        _sb.Clear();
        _sb.Append(KEY_DRONE_FEATURE_ICON);
        _sb.Append(droneFeature.ToString().ToLower());
        _sb.Append(KEY_UNDERSCORE_ICON);
        Sprite sprite = droneFeaturesIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    public Sprite GetWeatherIcon(Weather weather)
    {
        _sb.Clear();
        _sb.Append(KEY_WEATHER_ICON);
        _sb.Append(weather.ToString().ToLower());
        _sb.Append(KEY_UNDERSCORE_ICON);
        Sprite sprite = weatherIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// Looks up a fixed name, so it does not touch the shared builder.
    /// </summary>
    public Sprite GetNightIcon()
    {
        Sprite sprite = weatherIcons.GetSprite(KEY_WEATHER_NIGHT_ICON);
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    public Sprite GetSeasonIcon(ESeasonOfYear season)
    {
        _sb.Clear();
        _sb.Append(KEY_SEASON_ICON);
        _sb.Append(season.ToString().ToLower());
        _sb.Append(KEY_UNDERSCORE_ICON);
        Sprite sprite = seasonIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    public Sprite GetChannelIcon(ChannelMode channel)
    {
        _sb.Clear();
        _sb.Append(KEY_CHANNEL_ICON);
        _sb.Append(channel.ToString().ToLower());
        _sb.Append(KEY_UNDERSCORE_ICON);
        Sprite sprite = channelIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// The level is appended as a number between underscores, so level 2 resolves to
    /// "network_upgrade_&lt;id&gt;_2_icon".
    /// </summary>
    public Sprite GetNetworkIcon(NetworkUpgradeId id, int level)
    {
        _sb.Clear();
        _sb.Append(KEY_NETWORK_ICON);
        _sb.Append(id.ToString().ToLower());
        _sb.Append("_");
        _sb.Append(level);
        _sb.Append(KEY_UNDERSCORE_ICON);
        Sprite sprite = networkIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// Every later gamepad lookup reads whichever atlas is passed here; passing null makes those
    /// lookups return null.
    /// </summary>
    public void ChangeCurrentGamepadSpriteAtlas(SpriteAtlas spriteAtlas)
    {
        currentGamepadIcons = spriteAtlas;

    }

    public Sprite GetDanceIcon(DanceID id)
    {
        _sb.Clear();
        _sb.Append(KEY_COMMON_DANCE_ICON);
        _sb.Append(id.ToString().ToLower());
        Sprite sprite = dancesIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// With the default big flag, a level resolves to "gui_sprite_youtubertier_big_&lt;level&gt;";
    /// otherwise the "small_" variant is used.
    /// </summary>
    public Sprite GetYoutuberLevelIcon(YoutuberLevel id, bool big = true)
    {
        _sb.Clear();
        _sb.Append(KEY_YOUTUBER_TIER_ICON);
        _sb.Append(big ? KEY_BIG : KEY_SMALL);
        _sb.Append(id.ToString().ToLower());
        Sprite sprite = youtuberLevelsIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// The pad is inspected only when there is no InputManager or a controller is active. Brands
    /// are tested in a fixed order: Xbox/Microsoft, then DualShock/Sony, then
    /// Joy-Con/Switch/Nintendo. A pad whose names match more than one brand gets the first match.
    /// No pad, an unrecognized pad or keyboard mode selects the keyboard atlas.
    /// </summary>
    public void SetIconPack()
    {

        if (Gamepad.current != null)
        {
            if (ManagerSingleton<InputManager>.get == null || ManagerSingleton<InputManager>.get.ControllerActive)
            {
                Gamepad pad = Gamepad.current;
                // Null names become empty strings, so the Contains checks below never see null.
                string productName = (pad.displayName ?? string.Empty).ToLower();
                string manufacturerName = (pad.description.manufacturer ?? string.Empty).ToLower();
                if (productName.Contains("xbox") || (manufacturerName.Contains("microsoft")))
                {
                    ChangeCurrentGamepadSpriteAtlas(gamepadIconsXbox);
                    return;
                }
                else if (productName.Contains("dualshock") || manufacturerName.Contains("sony"))
                {
                    ChangeCurrentGamepadSpriteAtlas(gamepadIconsPlaystation);
                    return;
                }
                else if (productName.Contains("joy con") || productName.Contains("switch") || manufacturerName.Contains("nintendo"))
                {
                    ChangeCurrentGamepadSpriteAtlas(gamepadIconsSwitch);
                    return;
                }
            }
        }

        ChangeCurrentGamepadSpriteAtlas(gamepadIconsKeyboard);
    }

    /// <summary>
    /// When a target Image is given, the sprite is also assigned to it. The Unity object truth test
    /// treats a destroyed Image as absent.
    /// </summary>
    public Sprite GetBrandIcon(BrandID brand, Image target = null)
    {
        _sb.Clear();
        _sb.Append(KEY_LOGOS_ICON);
        _sb.Append(brand.ToString().ToLower());
        Sprite sprite = brandIcons.GetSprite(_sb.ToString());
        if (target)
            target.sprite = sprite;

        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// The method returns null for a missing item, game object or icon, or a blank icon name. Video
    /// games take their name from the first renderer that is not a "House" part and has a main
    /// texture. Consoles take it from the item name. The name is cut at its last underscore and
    /// wrapped as "anuncio_&lt;name&gt;_fondo". Any other item type, or a video game with no
    /// qualifying renderer, also returns null.
    /// </summary>
    public Sprite GetBackgroundAdIcon(Item item, Image target = null)
    {
        if (item == null || item.gameObject == null || item.icon == null || string.IsNullOrEmpty(item.icon.name) || string.IsNullOrWhiteSpace(item.icon.name))
            return null;

        if (item.itemType == InventoryItemType.VideoGame)
        {
            Renderer[] renderers = item.GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    Renderer _renderer = renderers[i];
                    if (!_renderer.name.Contains(KEY_HOUSE))
                    {
                        if (_renderer.sharedMaterial != null && _renderer.sharedMaterial.mainTexture != null)
                        {
                            _sb.Clear();
                            _sb.Append(KEY_ADVERT);
                            // The remaining texture name must contain an underscore; LastIndexOf
                            // returns -1 otherwise and Substring throws. For example,
                            // "gamecase_foo_01" becomes "foo_01", then "foo".
                            string textureStr = _renderer.sharedMaterial.mainTexture.name.Replace(KEY_GAMECASE, string.Empty);
                            _sb.Append(textureStr.Substring(0, textureStr.LastIndexOf("_")));
                            _sb.Append(KEY_BACKGROUND);
                            Sprite sprite = brandIcons.GetSprite(_sb.ToString());
                            if (target)
                                target.sprite = sprite;

                            MemoryTracker.AddRecord(GetInstanceID(), sprite);
                            return sprite;
                        }
                    }
                }
            }
        }
        else if (item.itemType == InventoryItemType.Console)
        {
            _sb.Clear();
            _sb.Append(KEY_ADVERT);
            // The console name must contain an underscore after the prefix is removed. For
            // example, "item_console_bar_2" becomes "bar_2", then "bar", giving
            // "anuncio_bar_fondo".
            string textureStr = item.name.Replace("item_console_", string.Empty);
            _sb.Append(textureStr.Substring(0, textureStr.LastIndexOf("_")));
            _sb.Append(KEY_BACKGROUND);
            Sprite sprite = brandIcons.GetSprite(_sb.ToString());
            if (target)
                target.sprite = sprite;

            MemoryTracker.AddRecord(GetInstanceID(), sprite);
            return sprite;
        }

        return null;
    }

    /// <summary>
    /// Resolves a portrait by youtuber kind and copies it into destImage when one is given. Nothing
    /// is recorded with MemoryTracker here. If no source matches, the result is null.
    /// </summary>
    public Sprite GetYoutuberIcon(YoutuberID youtuber, Image destImage = null, int randomID = 0)
    {
        //BASIC YOUTUBERS 
        if (youtuber == YoutuberID.you)
        {
            // For the player, the portrait is loaded by the save-data manager straight into
            // destImage and null is returned. Callers must pass an Image to see it.
            if (destImage != null)
                ManagerSingleton<SaveGamedataManagerBase>.get.LoadPlayerPortrait(destImage, GameManager.GameId, null);

            return null;
        }
        //ICON RANDOM 
        else if (youtuber == YoutuberID.Random)
        {
            if (randomMaleYoutuberSprites == null)
            {
                randomMaleYoutuberSprites = new Sprite[randomMaleYoutuberIcons.spriteCount];
                randomMaleYoutuberIcons.GetSprites(randomMaleYoutuberSprites);
            }

            if (randomFemaleYoutuberSprites == null)
            {
                randomFemaleYoutuberSprites = new Sprite[randomFemaleYoutuberIcons.spriteCount];
                randomFemaleYoutuberIcons.GetSprites(randomFemaleYoutuberSprites);
            }

            // Even IDs pick the male set and odd IDs the female set, and the index wraps by the
            // set's length. For example, randomID 7 with 5 female sprites gives index 2. randomID
            // must be non-negative and the chosen atlas non-empty, or the modulo and indexing
            // throw.
            Sprite[] sprites = randomID % 2 == 0 ? randomMaleYoutuberSprites : randomFemaleYoutuberSprites;
            int index = randomID % sprites.Length;
            Sprite sprite = sprites[index];
            if (destImage != null)
                destImage.sprite = sprite;

            return sprite;
        }
        //ICON DRONE
        else if (youtuber == YoutuberID.Drone)
        {
            Sprite icon = ManagerSingleton<DataManager>.get.drone.GetDroneIcon();
            if (icon == null)
                icon = brokenDroneIcon;

            if (destImage != null)
                destImage.sprite = icon;

            return icon;
        }
        else
        {
            // Story NPCs are checked before talent NPCs. An ID found in neither falls through to
            // the final null.
            StoryNPCController storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuber);
            if (storyNPC != null)
            {
                Sprite sprite = storyNPC.npcIcon;
                if (destImage != null)
                    destImage.sprite = sprite;

                return sprite;
            }
            else
            {
                TalentNPCController talentNPC = ManagerSingleton<NPCManager>.get.talentNPC.GetData(youtuber);
                if (talentNPC != null)
                {
                    Sprite sprite = talentNPC.npcIcon;
                    if (destImage != null)
                        destImage.sprite = sprite;

                    return sprite;
                }
            }
        }

        return null;
    }

    public Sprite GetVideoEffectIcon(VideoEffect effect)
    {
        _sb.Clear();
        _sb.Append(KEY_VIDEO_EFFECT_ICON);
        _sb.Append(effect.ToString().ToLower());
        _sb.Append(KEY_UNDERSCORE_ICON);
        Sprite sprite = videoEffectIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// Scales engagement by 0.05 and floors it. For example, 67 gives 3.35, then level 3 (happy).
    /// Roughly, 0–19 maps to angry and 80–119 to excited. Negative values and values of 120 or more
    /// give a level with no case.
    /// </summary>
    public Sprite GetSubscribersEngagementIcon(float engagement)
    {
        int engagementLevel = Mathf.FloorToInt(engagement * 0.05f);
        return GetSubscribersEngagementIcon(engagementLevel);
    }

    /// <summary>
    /// Levels 4 and 5 share the excited face. Any other level leaves the sprite null, and the null
    /// is still passed to MemoryTracker.
    /// </summary>
    public Sprite GetSubscribersEngagementIcon(int engagementLevel)
    {
        Sprite sprite = null;
        switch (engagementLevel)
        {
            case 0:
                sprite = subscribersEngagementIcons.GetSprite("sprite_gui_hud_subs_icon_angry");
                break;
            case 1:
                sprite = subscribersEngagementIcons.GetSprite("sprite_gui_hud_subs_icon_unhappy");
                break;
            case 2:
                sprite = subscribersEngagementIcons.GetSprite("sprite_gui_hud_subs_icon_neutral");
                break;
            case 3:
                sprite = subscribersEngagementIcons.GetSprite("sprite_gui_hud_subs_icon_happy");
                break;
            case 4:
            case 5:
                sprite = subscribersEngagementIcons.GetSprite("sprite_gui_hud_subs_icon_excited");
                break;
        }
        MemoryTracker.AddRecord(GetInstanceID(), sprite);

        return sprite;
    }

    public Sprite GetWorldmapIcon(DB.WorldMapSpot spot)
    {
        return GetWorldmapIcon(spot.icon);
    }

    /// <summary>
    /// The spot icon text is appended as given, without lowercasing, so it must match the atlas
    /// name's case exactly.
    /// </summary>
    public Sprite GetWorldmapIcon(string spot_icon)
    {
        _sb.Clear();
        _sb.Append(KEY_WORLDMAP_ICON);
        _sb.Append(spot_icon);
        Sprite sprite = worldmapIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// The store icon name is used verbatim as the sprite name.
    /// </summary>
    public Sprite GetStoreIcon(string storeIcon)
    {
        Sprite sprite = storeIcons.GetSprite(storeIcon);
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// Unlike most getters, the enum name is not lowercased. Furniture types below share this
    /// prefix and atlas.
    /// </summary>
    public Sprite GetInventoryItemTypeIcon(InventoryItemType type)
    {
        _sb.Clear();
        _sb.Append(KEY_INVENTORY_ITEM_TYPE_ICON);
        _sb.Append(type.ToString());
        Sprite sprite = inventoryItemTypeIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    public Sprite GetFurnitureItemTypeIcon(FurnitureItemType type)
    {
        _sb.Clear();
        _sb.Append(KEY_INVENTORY_ITEM_TYPE_ICON);
        _sb.Append(type.ToString());
        Sprite sprite = inventoryItemTypeIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// Workbench part types reuse the inventory item type icon of invType. All other furniture
    /// types look up "sprite_gui_common_workbench_atlas_&lt;type&gt;" in the workbench atlas.
    /// </summary>
    public Sprite GetWorkbenchIcon(FurnitureItemType type, InventoryItemType invType)
    {
        switch (type)
        {
            case FurnitureItemType.WorkbenchBedPart:
            case FurnitureItemType.WorkbenchChestPart:
            case FurnitureItemType.WorkbenchComputerPart:
            case FurnitureItemType.WorkbenchCookingPart:
            case FurnitureItemType.WorkbenchFashionPart:
            case FurnitureItemType.WorkbenchGamingPart:
            case FurnitureItemType.WorkbenchPCPart:
            case FurnitureItemType.WorkbenchPostpoAudioPart:
            case FurnitureItemType.WorkbenchPostpoEditPart:
            case FurnitureItemType.WorkbenchUnboxingPart:
                return GetInventoryItemTypeIcon(invType);

            default: break;
        }

        _sb.Clear();
        _sb.Append(KEY_WORKBENCH_ICON);
        _sb.Append(type.ToString());
        Sprite sprite = workbenchTypeIcons.GetSprite(_sb.ToString());
        MemoryTracker.AddRecord(GetInstanceID(), sprite);
        return sprite;
    }

    /// <summary>
    /// Copies the atlas into a list on first use, then reorders it with the Shuffle extension on
    /// every call.
    /// </summary>
    private void RandomizeOverlayMiniatures()
    {
        if (miniatureOverlaySprites == null)
        {
            Sprite[] fx = new Sprite[miniatureOverlayImages.spriteCount];
            miniatureOverlayImages.GetSprites(fx);
            miniatureOverlaySprites = new List<Sprite>(fx);
        }

        miniatureOverlaySprites.Shuffle();
    }

    /// <summary>
    /// Requesting index 0 reshuffles, so a sequence starting at 0 gets a fresh order each time.
    /// Larger indexes wrap by modulo. The index must be non-negative, because a negative remainder
    /// would be an invalid list index.
    /// </summary>
    public Sprite GetOverlay(int index)
    {
        if (index == 0 || miniatureOverlaySprites == null)
            RandomizeOverlayMiniatures();

        return miniatureOverlaySprites[index % miniatureOverlaySprites.Count];
    }

    /// <summary>
    /// Looks up the overlay atlas directly by name, independent of the shuffled list.
    /// </summary>
    public Sprite GetOverlay(string name)
    {
        Sprite overlay = miniatureOverlayImages.GetSprite(name);
        MemoryTracker.AddRecord(GetInstanceID(), overlay);

        return overlay;
    }

    /// <summary>
    /// The name is used as-is and, unlike most getters, no MemoryTracker record is made.
    /// </summary>
    public Sprite GetChallengeTypeSprite(string name)
    {
        return challengeTypesIcons.GetSprite(name);
    }

    public Sprite GetBadgeSprite(string name)
    {
        return badgesAtlas.GetSprite(name);
    }


    /// <summary>
    /// Shared by every name-building lookup and cleared at the start of each one. A returned name
    /// stays valid only until the next lookup.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();
}
