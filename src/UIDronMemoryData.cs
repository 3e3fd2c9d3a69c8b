/*
 * Editor data for the drone memory screen. On load it collects the videos still in the Project
 * state that are not deleted, plus the unlocked drone feature records.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

[CreateAssetMenu(menuName = "UI/Data/DronMemory editor")]
public class UIDronMemoryData : UIGenericData
{
    [HideInInspector] public List<DB.Video> videos;
    public List<DB.DroneFeatureUnlocked> droneFeatures;

    public override void LoadGameData(DB.DAO db)
    {
        videos = ManagerSingleton<DataManager>.get.db.Video.FillData(
            v => (v.state == VideoPublishState.Project && !v.is_deleted));
        droneFeatures = ManagerSingleton<DataManager>.get.db.DroneFeatureUnlocked.Fill();
    }
}
