/*
 * Loads the facade prefab for the current network room level through Addressables, and also a
 * work-in-progress prefab while the room is building. Start waits for NorsatixController
 * initialization if it has not happened yet. LoadInstance's callback keeps each loaded asset or
 * unloads it. OnDisable unloads both assets and drops any pending subscription.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class NetworkFacade : MonoBehaviour
{
	[SerializeField]
	private AssetReferenceGameObject[] _facades = new AssetReferenceGameObject[0];

	[SerializeField]
	private Transform _anchorFacades;

	[SerializeField]
	private Transform _anchorFacadeWIP;

	[SerializeField]
	private AssetReferenceGameObject _facadeWIP;

	private bool _initialized;

	private GameObject _loadedAsset;

	private GameObject _loadedAssetWIP;

	/// <summary>
	/// Calls onComplete right away when nothing is loaded, otherwise after the unload finishes. If
	/// an asset is held but no AssetsManager exists, neither step happens.
	/// </summary>
	private void ClearLoadedAsset(System.Action onComplete = null)
	{
		if (_loadedAsset != null)
		{
			if ((bool)ManagerSingleton<AssetsManager>.get)
			{
				ManagerSingleton<AssetsManager>.get.UnloadGameInstance(_loadedAsset, delegate
				{
					_loadedAsset = null;
					onComplete?.Invoke();
				});
			}
		}
		else
		{
			onComplete?.Invoke();
		}
	}

	private void Start()
	{
		if (NorsatixController.Instance.IsInitialized)
		{
			Initialize();
		}
		else
		{
			NorsatixController.Instance.OnInitialized += Initialize;
		}
	}

	private void OnDisable()
	{
		ClearLoadedAsset();
		if (_loadedAssetWIP != null && (bool)ManagerSingleton<AssetsManager>.get)
		{
			ManagerSingleton<AssetsManager>.get.UnloadGameInstance(_loadedAssetWIP);
			_loadedAssetWIP = null;
		}
		// Still subscribed only if Initialize never ran.
		if (!_initialized)
		{
			NorsatixController.Instance.OnInitialized -= Initialize;
		}
	}

	private void Initialize()
	{
		// Unsubscribes itself, so initialization runs at most once per subscription.
		NorsatixController.Instance.OnInitialized -= Initialize;
		_initialized = true;
		// Level 1 maps to facade index 0. Level 0, or a level above the array length, logs an
		// error and loads no facade.
		int facadeIndex = ManagerSingleton<DataManager>.get.network.NetworkRoomLevel - 1;
		if (facadeIndex < 0 || _facades.Length <= facadeIndex)
		{
			Debug.LogError("NetworkFacade :: Network Level = " + ManagerSingleton<DataManager>.get.network.NetworkRoomLevel + " :: Index( " + facadeIndex + " ) has no reference");
		}
		else
		{
			Debug.Log("NetworkFacade :: Network Level = " + ManagerSingleton<DataManager>.get.network.NetworkRoomLevel + " :: Loading from Index( " + facadeIndex + " ) = " + ((_facades[facadeIndex] == null) ? "null" : (_facades[facadeIndex].AssetGUID ?? "AssetGUID null")));
			LoadInstance(_facades[facadeIndex], _anchorFacades);
		}
		if (ManagerSingleton<DataManager>.get.network.IsBuilding())
		{
			Debug.Log("NetworkFacade :: Network Level = " + ManagerSingleton<DataManager>.get.network.NetworkRoomLevel + " :: Loading building working asset");
			LoadInstance(_facadeWIP, _anchorFacadeWIP);
		}
	}

	private void LoadInstance(AssetReferenceGameObject assetRef, Transform anchor)
	{
		if (anchor == null)
		{
			anchor = base.transform;
		}
		if (assetRef != null && assetRef.RuntimeKeyIsValid())
		{
			ManagerSingleton<AssetsManager>.get.LoadGameInstance(assetRef, anchor, async: false, delegate(GameObject asset)
			{
				// A load that finishes after the object was deactivated is unloaded right away
				// instead of being kept.
				if (!base.gameObject.activeSelf)
				{
					ManagerSingleton<AssetsManager>.get.UnloadGameInstance(asset);
				}
				else if (asset != null && assetRef == _facadeWIP)
				{
					_loadedAssetWIP = asset;
				}
				else if (asset != null)
				{
					// The previous facade is unloaded before the new one is stored.
					ClearLoadedAsset(delegate
					{
						_loadedAsset = asset;
					});
				}
			});
		}
		else
		{
			Debug.LogError("NetworkFacade :: No reference valid for " + ((assetRef != null) ? assetRef.AssetGUID : "null"));
		}
	}
}
