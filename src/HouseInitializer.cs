/*
 * On initialization, reads the saved house level and whether a youtuber record is flagged as
 * living with the player, then toggles paired scene objects. Each level entry whose flags include
 * the saved level gets whenEnabled active and whenDisabled inactive; all other entries get the
 * reverse. The companion room pair follows the companion flag in the same way. The ShowHouse Alone
 * and Companion methods run the same routine with fixed arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static HouseInitializer;
using DB;



public class HouseInitializer : NorsatixInitializer
{
    [System.Serializable]
    public class HouseLevelObjects
    {
        public HouseLevel level;
        public GameObject whenEnabled, whenDisabled;
    }

    [SerializeField]
    List<HouseLevelObjects> LevelObjects;

    [SerializeField]
    HouseLevelObjects CompanionRoom;

    protected override void InitImpl()
    {
        DB.DAO Db = ManagerSingleton<DataManager>.get.db;
        // Only whether a record comes back matters; its contents are not used.
        DB.Youtuber companion = Db.Youtuber.GetByLiving_With_Player(true);
        
        ShowHouseLevel(ManagerSingleton<DataManager>.get.saveGame.house_level, companion != null);
    }


    void ShowHouseLevel(HouseLevel level, bool withCompanion)
    {

        foreach (var lo in LevelObjects)
        {
            // HasFlag is true when every bit of the saved level is set in the entry's level, so
            // one entry can stay enabled for several levels if HouseLevel values are combined.
            if (lo.level.HasFlag(level))
            {
                lo.whenEnabled.SetActive(true);
                lo.whenDisabled.SetActive(false);
            }
            else
            {
                lo.whenEnabled.SetActive(false);
                lo.whenDisabled.SetActive(true);
            }
        }            

        if(withCompanion)
        {
            CompanionRoom.whenEnabled.SetActive(true);
            CompanionRoom.whenDisabled.SetActive(false);
        }
        else
        {
            CompanionRoom.whenEnabled.SetActive(false);
            CompanionRoom.whenDisabled.SetActive(true);
        }
    }
    void ShowHouseAAlone()
    {
        ShowHouseLevel(HouseLevel.HouseA, false);
    }
    void ShowHouseBAlone()
    {
        ShowHouseLevel(HouseLevel.HouseB, false);
    }
    void ShowHouseCAlone()
    {
        ShowHouseLevel(HouseLevel.HouseC, false);
    }
    void ShowHouseDAlone()
    {
        ShowHouseLevel(HouseLevel.HouseD, false);
    }

    void ShowHouseACompanion()
    {
        ShowHouseLevel(HouseLevel.HouseA, true);
    }
    void ShowHouseBCompanion()
    {
        ShowHouseLevel(HouseLevel.HouseB, true);
    }
    void ShowHouseCCompanion()
    {
        ShowHouseLevel(HouseLevel.HouseC, true);
    }
    void ShowHouseDCompanion()
    {
        ShowHouseLevel(HouseLevel.HouseD, true);
    }

}
