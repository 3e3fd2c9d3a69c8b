/*
 * UI button handlers that open a section of the drone store by writing it into the store game
 * state's data and switching to that state. The feature and housing sections are gated by
 * missions, a global variable or the date, and show an error notification when locked.
 */
using UnityEngine;
using MelroTia;
using MelroTia.Manager;
using MelroTia.UI;
using DB;

public class DroneStore : MonoBehaviour
{
    public MissionLogic[] unlockDronStoresMission;
    public GlobalVars dronStoreActiveVar;
	/// <summary>
	/// Open the drone memory store via ui button
	/// </summary>
	public void OpenMemoryStore()
	{
		OpenStore(EDroneStoreSection.Memory);
	}

	/// <summary>
	/// Open the drone feature store via ui button
	/// </summary>
	public void OpenFeatureStore()
	{
		// A null mission array removes all gating; an empty one leaves only the variable and date
		// checks.
		if(null!=unlockDronStoresMission)
		{
			// Features open with any listed mission active or completed; housing below needs a
			// completed one, the variable, or the date.
			if(IsAtLeastOneMissionActive() || IsAtLeastOneMissionCompleted() || IsDronStoreUnlockedByDate())
			{
				OpenStore(EDroneStoreSection.Feature);
			}
			else
			{
				ManagerSingleton<NotificationManager>.get.AddNotification(new Notification()
				                                                            {
																			    expiry_date = 0, 
																				extra_data = string.Empty, 
																				notification_queue = NotificationQueueType.GameError, 
																				text = LocaleManager.getLiteral("_ui_dron_error_not_usable")}, true);
			}
		}
		else
		{
			OpenStore(EDroneStoreSection.Feature);
		}
	}

	/// <summary>
	/// Open the drone housing (skins) section via ui button
	/// </summary>
	public void OpenHousingStore()
	{
		if(null!=unlockDronStoresMission)
		{
			if(IsAtLeastOneMissionCompleted() || IsDronStoreUnlockedByDate())
			{
				OpenStore(EDroneStoreSection.Housing);
			}
			else
			{
				ManagerSingleton<NotificationManager>.get.AddNotification(new Notification()
				                                                              {
																				  expiry_date = 0, 
																				  extra_data = string.Empty, 
																				  notification_queue = NotificationQueueType.GameError, 
																				  text = LocaleManager.getLiteral("_ui_dron_error_not_usable")}, true);
			}
		}
		else
		{
			OpenStore(EDroneStoreSection.Housing);
		}
	}

    /// <summary>
    /// True when any listed mission is completed or the variable named by dronStoreActiveVar has
    /// value 1, whatever the date.
    /// </summary>
    private bool IsAtLeastOneMissionCompleted()
    {
        //if the var is set we return true..date does not matter
        if(null!=unlockDronStoresMission && unlockDronStoresMission.Length>0)
        {
            for(int i =0;i<unlockDronStoresMission.Length;i++)
            {
                if( ManagerSingleton<MissionManager>.get.IsCompletedMission(unlockDronStoresMission[i].name))
                {
                    return true;
                }
            }
        }

        Variable var = ManagerSingleton<DataManager>.get.db.Variable.GetByID(dronStoreActiveVar.ToString());
        if (null != var && var.value == 1)
        {
            return true;
        }

        return false;
    }

    private bool  IsAtLeastOneMissionActive()
    {
        if (null != unlockDronStoresMission && unlockDronStoresMission.Length > 0)
        {
            for (int i = 0; i < unlockDronStoresMission.Length; i++)
            {
                if (ManagerSingleton<MissionManager>.get.IsActiveMission(unlockDronStoresMission[i].name))
                {
                    return true;
                }
            }
        }

        return false;
    }
	private static void OpenStore(EDroneStoreSection section)
	{
		// Set current store section
		var gstore = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIGeneric>("GameStateUIDroneStore");
		var storeData = gstore.Data as UIDronStoreData;
		storeData.StoreSection = section;
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDroneStore");
	}

    private bool IsDronStoreUnlockedByDate()
    {
        // Unlocked once the current time reaches the configured FirstDeveloperDay value.
        return (ManagerSingleton<DataManager>.get.db.GameBalance.FirstDeveloperDay.value <= ManagerSingleton<TimeManager>.get.Time.Value);
    }
}
