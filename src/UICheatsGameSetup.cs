/*
 * Developer setup panel with actions to jump to a season, teleport, change weather, swap the
 * player's body, start missions, launch talents and set two global switches. Start fills every
 * dropdown once. Enum dropdowns hold the enum member names, and GetDropdownValue parses the
 * selected caption back into the enum, so the two helpers work as a pair. Quest and talent
 * dropdowns are built from lists whose names or order the load handlers depend on. Most actions
 * write through the manager singletons and then reload the current scene or request a game state
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class UICheatsGameSetup : MonoBehaviour
{
    /// <summary>
    /// Talents that passed validation, kept in the same order as the talent dropdown options, so a
    /// dropdown index selects the matching entry here.
    /// </summary>
    private readonly List<MelroTia.TalentSettings.TalentData> _talents = new List<MelroTia.TalentSettings.TalentData>();

    // Teleport
    public Dropdown scenesDropDown;
    // Time
    public Dropdown weatherDropDown;
    public Dropdown seasonDropDown;
    // Character
    public Dropdown bodyDropDown;
    // Missions
    [Space]
    public Dropdown mainQuestDropdown;
    public Dropdown secondaryQuestDropdown;
    public Dropdown friendshipQuestDropdown;
    // Talents
    [Space]
    public Dropdown talentsDropdown;
    public Button talentsButton;
    public GameObject talentsAvailability;
    // Vars
    public Toggle stopTimeIndoorsToggle;
    public Toggle noLimitedGiftsToggle;


    
    // Use this for initialization
    void Start()
    {
        SetupDropdown<SceneType>(scenesDropDown);
        SetupDropdown<Weather>(weatherDropDown);
        SetupDropdown<ESeasonOfYear>(seasonDropDown);
        SetupDropdown<YoutuberID>(bodyDropDown);

        SetupQuestDropdown(mainQuestDropdown, MissionType.Main);
        SetupQuestDropdown(secondaryQuestDropdown, MissionType.Secondary);
        SetupQuestDropdown(friendshipQuestDropdown, MissionType.Friendship);

        SetupTalentsData();
        SetupTalentsDropdown(talentsDropdown);

        // Each toggle starts from the current setting, or off when its manager singleton is
        // missing.
        stopTimeIndoorsToggle.isOn = ManagerSingleton<TimeManager>.I != null && ManagerSingleton<TimeManager>.I.StopTimeIndoors;
        noLimitedGiftsToggle.isOn = ManagerSingleton<DataManager>.I != null && ManagerSingleton<DataManager>.I.db.Youtuber.UnlimitedGifts;
    }
    //..................
    //ADVANCE SEASON....
    //..................
    public void AdvanceSeason()
    {
        ESeasonOfYear season = GetDropdownValue<ESeasonOfYear>(seasonDropDown);
        // Time is counted in days: days per season times the selected season's index, plus days
        // per year times the current year. For example, with 7 days per week, 4 weeks per season,
        // 4 seasons per year, year 2 and season index 1, this gives 28*1 + 112*2 = 252.
        float newTime = 
            ManagerSingleton<TimeManager>.I.DaysPerWeek * ManagerSingleton<TimeManager>.I.WeeksPerSeason * GameDateTime.SeasonToInt(season) + // Selected season
            ManagerSingleton<TimeManager>.I.DaysPerWeek * ManagerSingleton<TimeManager>.I.WeeksPerSeason * ManagerSingleton<TimeManager>.I.SeasonsPerYear * ManagerSingleton<TimeManager>.I.Time.Year; // Current year
        // Picking the current or an earlier season adds one year of days, so the jump lands on
        // that season in the following year. In the example this becomes 252 + 112 = 364.
        if (season <= ManagerSingleton<TimeManager>.I.Time.Season)
        {
            newTime += ManagerSingleton<TimeManager>.I.DaysPerWeek * ManagerSingleton<TimeManager>.I.WeeksPerSeason * ManagerSingleton<TimeManager>.I.SeasonsPerYear;
        }
        ManagerSingleton<TimeManager>.I.CheatForceSetTime(newTime);

        ManagerSingleton<MelroTia.Manager.SceneManager>.I.LoadScene(ManagerSingleton<MelroTia.Manager.SceneManager>.I.currentScene);
    }
    //..................
    //TELEPORT..........
    //..................
    public void Teleport()
    {
        // Writes an empty preferred anchor, unlike the NPC location teleport, which names one.
        ManagerSingleton<SpawnerManager>.I.PreferredAnchor = String.Empty; 
        // The static scene target and zero delay are set before ChangeGameState is requested, and
        // the initial state is set to Idle, so they are in place when the change-scene state
        // starts.
        GameStateChangeScene.nextScene = GetDropdownValue<SceneType>(scenesDropDown);
        GameStateChangeScene.delayExecution = 0;
        ManagerSingleton<GameStateManager>.I.SetInitialGameState(GameState.GameStateIdle);
        ManagerSingleton<GameStateManager>.I.ChangeGameState(GameState.GameStateChangeScene);
    }
    //..................
    //CHANGE WEATHER....
    //..................
    public void ChangeWeather()
    {
        ManagerSingleton<DataManager>.I.saveGame.weather = GetDropdownValue<Weather>(weatherDropDown);
        ManagerSingleton<MelroTia.Manager.SceneManager>.I.LoadScene(ManagerSingleton<MelroTia.Manager.SceneManager>.I.currentScene);
    }
    //..................
    //CHANGE BODY.......
    //..................
    public void ChangeBody()
    {
        ManagerSingleton<PlayerManager>.I.CharacterBase.SetNPCBody(GetDropdownValue <YoutuberID>(bodyDropDown));
    }
    //..................
    //SETUP DROPDOWNS...
    //..................
    void SetupDropdown<T>(Dropdown dropdown) where T : Enum
    {
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        dropdown.ClearOptions();
        // Adds one option per value, in Enum.GetValues order, each labelled by ToString.
        foreach (T value in Enum.GetValues(typeof(T)))
        {
            list.Add(new Dropdown.OptionData(value.ToString()));
        }
        dropdown.AddOptions(list);
    }
    //..................
    //GET DROPDOWN VAL..
    //..................
    T GetDropdownValue<T>(Dropdown dropdown) where T : Enum
    {
        // Parses the selected caption text, so the options must have been built by SetupDropdown
        // for the same enum. Any other text makes Enum.Parse throw.
        return (T)Enum.Parse(typeof(T), dropdown.options[dropdown.value].text);
    }

    //..................
    //SETUP QUEST dropdown
    //..................
    private void SetupQuestDropdown(Dropdown dropdown, MissionType type)
    {
        // Lists only missions not yet started, by name. LoadMission looks the selected name up
        // again.
        List<MissionLogic> missions = ManagerSingleton<MissionManager>.I.GetNoStartedMissions(type);
        dropdown.ClearOptions();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        for (int i = 0; i < missions.Count; i++)
        {
            options.Add(new Dropdown.OptionData(missions[i].name));
        }
        dropdown.AddOptions(options);
    }
    public void LoadMission(Dropdown dropdown)
    {
       
        // The mission is found by its caption name through the MissionManager, not by index.
        string name = dropdown.options[dropdown.value].text;
        MissionLogic mission=ManagerSingleton<MissionManager>.I.GetMissionByName(name);
        ManagerSingleton<MissionManager>.I.AddMission(mission);
    }

    // Talents
    private void SetupTalentsData()
    {
        _talents.Clear();
        // Talents are offered only while in the home scene. Elsewhere the list stays empty and the
        // controls are disabled.
        var isHome = ManagerSingleton<MelroTia.Manager.SceneManager>.I != null && ManagerSingleton<MelroTia.Manager.SceneManager>.I.InHome;
        if (isHome)
        {
            var settings = Resources.Load<MelroTia.TalentSettings>("TalentSettings");
            if (settings != null)
            {
                for (var i = 0; i < settings.TalentsData.Length; i++)
                {
                    var data = settings.TalentsData[i];
                    // An entry is kept only when both its id and its launcher pass validation.
                    var isValidId = MelroTia.TalentSettings.TalentData.ValidateId(data.Id);
                    var isValidLauncher = MelroTia.TalentSettings.TalentData.ValidateLauncher(data.Launcher);
                    if (isValidId && isValidLauncher)
                    {
                        this._talents.Add(data);
                    }
                }
            }
            Resources.UnloadAsset(settings);
            // Availability then depends on whether any valid talent was found. This sets the
            // dropdown and button interactivity, and the unavailable marker is shown when none was
            // found.
            isHome = this._talents.Count > 0;
        }
        this.talentsDropdown.interactable = isHome;
        this.talentsButton.interactable = isHome;
        this.talentsAvailability.SetActive(!isHome);
    }

    public void LoadTalents(Dropdown dropdown)
    { 
        int index = dropdown.value;
        // With no talents the dropdown has no options, so the range check guards the index before
        // Start is called.
        if (0 <= index && index < this._talents.Count)
        {
            this._talents[index].Start();
        }
        else Debug.LogError("No valid dropdown index");
    }

    private void SetupTalentsDropdown(Dropdown dropdown)
    {
        dropdown.ClearOptions();
        if (this._talents.Count > 0)
        {
            List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
            for (var i = 0; i < this._talents.Count; i++)
            {
                // Options are labelled by talent id in list order, which keeps them aligned with
                // the _talents indices.
                list.Add(new Dropdown.OptionData(this._talents[i].Id.ToString()));
            }
            dropdown.AddOptions(list);
        }
    }

    // Vars
    public void ModifyTimeStoppedIndoors(bool value)
    {
        // Uses the toggle's own state rather than the passed value.
        ManagerSingleton<TimeManager>.I.StopTimeIndoors = stopTimeIndoorsToggle.isOn;
    }

    public void SetUnlimitedItems(bool value)
    {
        // When DataManager is missing, the call does nothing.
        if (ManagerSingleton<DataManager>.I != null)
        {
            ManagerSingleton<DataManager>.I.db.Youtuber.UnlimitedGifts =value;
        }
    }
}
