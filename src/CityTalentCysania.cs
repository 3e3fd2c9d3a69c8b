/*
 * When the scene starts, looks up the city talent stored for the current scene, gives its talent
 * ID to the spawner and enables the spawner. It then adds the linked mission, unless that mission
 * is already active or was last completed at the current whole time value.
 */
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

public class CityTalentCysania : MonoBehaviour
{
    [SerializeField] private MelroTia.NPCSpawn.NPCSpawner talentSpawner;

    [SerializeField] private MissionLogic mission;
    
    [SerializeField] private USocialPost post;

    public USocialPost Post => post;
    
    private void Start()
    {
        // With no spawner assigned, neither the talent nor the mission is set up.
        if (talentSpawner == null) return;

        DB.CityTalents cysania = ManagerSingleton<DataManager>.get.db.CityTalents.GetByScene(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene);
        if (cysania == null) return;
        talentSpawner.TalentId = cysania.talent_id;
        talentSpawner.enabled = true;
        if (mission == null || ManagerSingleton<MissionManager>.get.IsActiveMission(mission.name)) return;

        DB.MissionState state = ManagerSingleton<DataManager>.get.db.MissionState.GetLastByMission_Name(mission.name);
        // Both values are truncated to int before comparing, so a completion anywhere within the
        // same whole time unit as now blocks re-adding; a missing state row always adds it.
        if (state == null || (int)state.date_completed != (int)ManagerSingleton<TimeManager>.get.Time.Value)
        {
            ManagerSingleton<MissionManager>.get.AddMission(mission);
        }
    }
}
