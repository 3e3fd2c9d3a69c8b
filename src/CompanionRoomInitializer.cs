/*
 * During initialization, shows the empty companion room when the save game has no home companion
 * and the furnished room otherwise, so exactly one of the two objects is active.
 */
using DB;
using UnityEngine;

public class CompanionRoomInitializer : NorsatixInitializer
{
    [SerializeField] private GameObject emptyCompanionRoom;
    [SerializeField] private GameObject companionRoom;
    
    protected override void InitImpl()
    {
        var homeCompanion = ManagerSingleton<DataManager>.get.saveGame.home_companion;
        if (homeCompanion == YoutuberID.None)
        {
            emptyCompanionRoom.SetActive(true);
            companionRoom.SetActive(false);
        }
        else
        {
            emptyCompanionRoom.SetActive(false);
            companionRoom.SetActive(true);
        }
    }
}
