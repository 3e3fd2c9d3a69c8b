/*
 * Keeps recPointGO only when the scene's location trend is valid and either has a
 * ChannelType.ulive or ChannelType.utube mission or is among the active trends. Otherwise it
 * destroys recPointGO.
 */
using UnityEngine;
using MelroTia.Manager;

public class MapPinRecordingLocation : NorsatixInitializer
{
	public GameObject recPointGO;

	protected override void InitImpl()
	{
		TrendName locationTrend = ManagerSingleton<global::MelroTia.Manager.SceneManager>.get.sceneConfig.locationTrend;
		if (locationTrend == TrendName.None)
		{
			// Only recPointGO is destroyed, not this component's own GameObject.
			DestroyThis();
			return;
		}
		if (ManagerSingleton<MissionManager>.get.ExistsMissionWithTrend(locationTrend, ChannelType.ulive) || ManagerSingleton<MissionManager>.get.ExistsMissionWithTrend(locationTrend, ChannelType.utube) || ManagerSingleton<DataManager>.get.trends.GetActiveTrends(false).Exists((DB.TrendData td) => td.trend == locationTrend))
		{
			Debug.LogError(locationTrend);
		}
		else
		{
			DestroyThis();
		}
	}

	private void DestroyThis()
	{
		UnityEngine.Object.Destroy(recPointGO);
	}
}
