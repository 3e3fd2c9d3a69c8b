/*
 * Network cheat panel that shows the network room level and offers buttons to raise it, unlock
 * upgrades, hire a collaborator and add a brand dealer. RefreshPanelUI rebuilds all four sections
 * from the DataManager network data on enable and after every action, so each button appears only
 * while its check passes. Room levels and upgrades can either go through the normal build path or
 * be written straight into the database with build times set to just before the current time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UICheatsNetwork : MonoBehaviour {

    [SerializeField] private TextMeshProUGUI _textRoomLevel;
    [SerializeField] private Button _buttonImproveRoomLevel;
    [SerializeField] private GameObject _panelUpgrades;
    [SerializeField] private Button _prefabButtonUpgrade;
    [SerializeField] private RectTransform _anchorButtonUpgrade;
    [SerializeField] private Button _buttonHireCollaborator;
    [SerializeField] private Button _buttonAddBrandDealer;

    /// <summary>
    /// Buttons created for the current upgrade list. They are destroyed and the list rebuilt on
    /// every refresh.
    /// </summary>
    private readonly List<Button> _buttonsUpgrade = new List<Button>();

    protected void OnEnable()
    {
        RefreshPanelUI();
    }

    private void RefreshPanelUI()
    {
        InitializeRoomLevelUI();
        InitializeUpgradesUI();
        InitializeCollaboratorsUI();
        InitializeBrandDealersUI();
    }

    private void InitializeRoomLevelUI()
    {
        _textRoomLevel.text = "Network Level: " + NetworkRoomLevel;
        _buttonImproveRoomLevel.gameObject.SetActive(ManagerSingleton<DataManager>.I.network.CanUpgradeNetworkLevel());
    }

    private void InitializeUpgradesUI()
    {
        foreach (UnityEngine.UI.Button button in _buttonsUpgrade)
        {
            if (button.gameObject != null)
            {
                button.onClick.RemoveAllListeners();
                Destroy(button.gameObject);
            }
        }
        _buttonsUpgrade.Clear();

        List<NetworkUpgradeId> list = AvailableUpgrades;
        // The upgrade panel is hidden when no upgrade is available.
        _panelUpgrades.SetActive(list.Count > 0);
        foreach (NetworkUpgradeId upgradeId in list)
        {
            Button button = Instantiate(_prefabButtonUpgrade, _anchorButtonUpgrade);
            button.GetComponentInChildren<TextMeshProUGUI>().text = LocaleManager.getLiteral(ManagerSingleton<DataManager>.I.network.GetLocaleUpgrade(upgradeId));
            button.onClick.RemoveAllListeners();
            // The foreach variable is a fresh copy on each iteration, so each lambda keeps its own
            // upgrade id. Clicks always unlock immediately.
            button.onClick.AddListener(() => { UnlockUpgrade(upgradeId, true); });
            _buttonsUpgrade.Add(button);
        }
    }

    private void InitializeCollaboratorsUI()
    {
        _buttonHireCollaborator.gameObject.SetActive(CanHireCollaborator);
    }

    private void InitializeBrandDealersUI()
    {
        _buttonAddBrandDealer.gameObject.SetActive(CanAppearBrandDealer);
    }

    public int NetworkRoomLevel
    {
        get { return ManagerSingleton<DataManager>.I.network.NetworkRoomLevel; }
    }

    public void UpgradeRoomLevel(bool immediately)
    {
        // Does nothing when the network data reports that no upgrade is possible.
        if (!ManagerSingleton<DataManager>.I.network.CanUpgradeNetworkLevel())
            return;

        if (immediately)
        {
            DB.NetworkRoom max = ManagerSingleton<DataManager>.I.network.GetMaxNetworkRoom();
            // The new level is one above the highest room record, or 2 when there is no record.
            // For example, a highest level of 3 gives 4.
            int nextLevelForNetwork = (max != null) ? max.room_level + 1 : 2;
            float currentTime = ManagerSingleton<TimeManager>.I.Time.Value;
            // Instead of queuing through UpgradeNetworkLevel, the record is saved with both start
            // and finish set to the current time minus Mathf.Epsilon.
            ManagerSingleton<DataManager>.I.db.NetworkRoomUnlocked.Save(new DB.NetworkRoomUnlocked()
            {
                room_level = nextLevelForNetwork,
                start_building_time = currentTime - Mathf.Epsilon,
                finish_building_time = currentTime - Mathf.Epsilon
            }, true);
        }
        else
        {
            ManagerSingleton<DataManager>.I.network.UpgradeNetworkLevel();
        }
        RefreshPanelUI();
    }

    public List<NetworkUpgradeId> AvailableUpgrades
    {
        get
        {
            List<NetworkUpgradeId> available = new List<NetworkUpgradeId>();
            // Tests every NetworkUpgradeId member except None, in the order Enum.GetNames returns,
            // and keeps those the network data says can be upgraded.
            foreach (string name in Enum.GetNames(typeof(NetworkUpgradeId)))
            {
                NetworkUpgradeId upgrade;
                if (Enum.TryParse<NetworkUpgradeId>(name, out upgrade))
                {
                    if (upgrade != NetworkUpgradeId.None &&
                        ManagerSingleton<DataManager>.I.network.CanBeUpgraded(upgrade))
                    {
                        available.Add(upgrade);
                    }
                }
            }
            return available;
        }
    }

    public void UnlockUpgrade(NetworkUpgradeId id, bool immediately)
    {
        if (immediately)
        {
            // The saved record's level is one above the upgrade's current level. For example,
            // level 0 gives 1, with both build times set just before now.
            int nextUpgradeLevel = ManagerSingleton<DataManager>.I.network.GetNetworkUpgradeLevel(id) + 1;
            float currentTime = ManagerSingleton<TimeManager>.I.Time.Value;
            ManagerSingleton<DataManager>.I.db.NetworkUpgradeUnlocked.Save(new DB.NetworkUpgradeUnlocked()
            {
                upgrade_id = id,
                level_id = nextUpgradeLevel,
                start_building_time = currentTime - Mathf.Epsilon,
                finish_building_time = currentTime - Mathf.Epsilon
            }, true);
        }
        else
        {
            ManagerSingleton<DataManager>.I.network.AddUpgradeToBuild(id);
        }
        RefreshPanelUI();
    }

    public bool CanHireCollaborator
    {
        get { return ManagerSingleton<DataManager>.I.network.CanAddCollaborator(); }
    }

    public void HireCollaborator()
    {
        if (!CanHireCollaborator)
            return;

        // Candidates are youtubers allowed to be collaborators whose collaborator value is 0 or
        // less. One is picked with Random.Range, whose integer upper bound is exclusive.
        var dbNotCollaborators = ManagerSingleton<DataManager>.I.db.Youtuber.FillData(x => x.can_be_collaborator && x.collaborator <= 0, null, -1, false);
        YoutuberID youtuber = dbNotCollaborators[UnityEngine.Random.Range(0, dbNotCollaborators.Count)].id;
        DB.Youtuber dbYoutuber = ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);
        int validId = ManagerSingleton<DataManager>.I.network.GetValidCollaboratorId();
        // A position id of 0 or less means no position is free, and the youtuber is left
        // unchanged.
        if (validId <= 0)
        {
            Debug.LogError("No found valid collaborator id");
            return;
        }
        Debug.Log("<color=yellow>" + youtuber + " is now collaborator in position " + validId + "</color>");

        // Setting a positive collaborator position is the step that makes the youtuber a
        // collaborator here.
        dbYoutuber.collaborator = validId;
        RefreshPanelUI();
    }

    public bool CanAppearBrandDealer
    {
        get
        {
            // The BrandSofa upgrade level caps the number of active dealers. With level 2 and one
            // non-None dealer, another may appear. Level 0 allows none.
            int max = ManagerSingleton<DataManager>.I.network.GetNetworkUpgradeLevel(NetworkUpgradeId.BrandSofa);
            var actives = ManagerSingleton<DataManager>.I.network.CurrentBrandDealers.FindAll(x => x != BrandID.None);

            return max > 0 && actives.Count < max;
        }
    }
    public void AddBrandDealer()
    {
        if (!CanAppearBrandDealer)
            return;

        BrandID brandDealerId=ManagerSingleton<DataManager>.I.network.AddBrandDealer();
        // Dealers are pre-initialized only when one was actually added. The log line runs in
        // either case.
        if (brandDealerId != BrandID.None)
        {
            ManagerSingleton<NPCManager>.I.BrandDealers.PreInitializeBrandDealers();
        }
        Debug.Log("<color=yellow>" + brandDealerId+ " has been added</color>");
        RefreshPanelUI();
    }
}
