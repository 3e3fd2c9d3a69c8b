/*
 * Spawns one of two addressable prefabs under an anchor, chosen from the player's network upgrade
 * state, and forwards interactions to the spawned item. Start runs Initialize at once or defers it
 * until the controller reports initialization. Initialize loads the unlocked prefab, or the locked
 * prefab with interaction disabled, or nothing, and caches the loaded NetworkUpgradeItem.
 * InteractNetworkUpgrade, called from the Interactive's UnityEvent, passes the interaction to that
 * cached item.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using System;

/// <summary>
/// Use this behaviour to instantiate a prefab if the network upgrade level is the required one
/// </summary>
public class NetworkUpgradeBehaviour : MonoBehaviour
{
    // =========================================================================================================================

    //to edit in prefab
    [SerializeField] NetworkUpgradeId _id;
    /// <summary>
    /// Level this object stands for; it is paired with _id when asking about ownership and the
    /// required room level.
    /// </summary>
    [SerializeField] int _levelId = 1;
    /// <summary>
    /// When true, owning the level is enough to show the unlocked prefab; when false, the current
    /// upgrade level must also equal _levelId exactly.
    /// </summary>
    [SerializeField] bool _additiveAsset = true;
    [SerializeField] Transform _anchor;
    [SerializeField] AssetNetWorkUpgradeItem _assetLocked;
    [SerializeField] AssetNetWorkUpgradeItem _assetUnlocked;
    [SerializeField] Interactive _interactive;

    /// <summary>
    /// Stays null until the asynchronous load callback runs, so an interaction during loading takes
    /// the error branch.
    /// </summary>
    NetworkUpgradeItem _instance;
    /// <summary>
    /// Set once Initialize runs; OnDisable uses it to tell whether the deferred subscription is
    /// still pending.
    /// </summary>
    bool _initialized = false;

    //========================================================================================================================

    /// <summary>
    /// You have to call this method by a Unityevent in your interactive
    /// </summary>
    public void InteractNetworkUpgrade()
    {
        if (_instance != null)
        {
            _instance.ApplyInteraction();
        }
        else
        {
            Exception notFoundException = new NullReferenceException(_id.ToString() + "." + _levelId.ToString());
            Debug.LogError(notFoundException.Message);
        }
    }

    static bool CheckUpgradeLevelId(int levelId) { return levelId > 0; }
    static bool CheckNetworkId(NetworkUpgradeId id) { return NetworkUpgradeId.None != id; }
    //------------------------------------------------------------------------------------------------------------------------
    void Start()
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
        if (_initialized == false)
        {
            NorsatixController.Instance.OnInitialized -= Initialize;
        }
    }

    void Initialize()
    {
        // Drops the deferred subscription; this does nothing harmful when Start called Initialize
        // directly.
        NorsatixController.Instance.OnInitialized -= Initialize;
        _initialized = true;

        if (ManagerSingleton<DataManager>.get.network.HasNetworkUpgrade(_id, _levelId))
        {
            // Example: with _additiveAsset false and _levelId 1, a current level of 2 fails this
            // test, and control falls through to the locked-asset check below.
            if (_additiveAsset || 
                (!_additiveAsset && ManagerSingleton<DataManager>.get.network.GetNetworkUpgradeLevel(_id) == _levelId))
            {
                if (_assetUnlocked != null && _assetUnlocked.RuntimeKeyIsValid())
                {
                    // The callback strips Unity's "(Clone)" suffix and caches the item component
                    // for later interactions.
                    ManagerSingleton<AssetsManager>.get.LoadGameInstance(_assetUnlocked, _anchor, false, (GameObject go) => {
                        go.name = go.name.Replace("(Clone)", string.Empty);
                        _instance = go.GetComponent<NetworkUpgradeItem>();
                    }, null);
                }
                else
                {
                    Debug.LogWarning("No unlocked asset is assigned by editor property");
                    DeactiveInteraction();
                }
                // Returning here stops the locked branch from also running for an owned level.
                return;
            }
        }

        // The locked prefab appears only once the room level reaches the level this upgrade
        // requires; otherwise nothing spawns and interaction is turned off.
        if (ManagerSingleton<DataManager>.get.network.RequiredNetworkUpgradeLevel(_id, _levelId) <= ManagerSingleton<DataManager>.get.network.NetworkRoomLevel)
        {
            if (_assetLocked != null && _assetLocked.RuntimeKeyIsValid())
            {
                ManagerSingleton<AssetsManager>.get.LoadGameInstance(_assetLocked, _anchor, false,
                    (GameObject go) => {
                    go.name = go.name.Replace("(Clone)", string.Empty);
                    _instance = go.GetComponent<NetworkUpgradeItem>();
                }, null);
                // The locked item is visible but cannot be interacted with.
                DeactiveInteraction();
            }
            else
            {
                Debug.LogWarning("No locked asset is assigned by editor property");
                DeactiveInteraction();
            }
        }
        else
        {
            DeactiveInteraction();
        }
    }

    void DeactiveInteraction()
    {
        if (_interactive != null)
        {
            _interactive.enabled = false;
            Collider col = _interactive.GetComponent<Collider>();

            if (col != null)
            {
                col.enabled = false;
            }
        }
    }
}

/// <summary>
/// Class to store asset network upgrade items in a reference.
/// </summary>
[Serializable]
public class AssetNetWorkUpgradeItem : AssetReferenceT<NetworkUpgradeItem>
{
    public AssetNetWorkUpgradeItem(string guid) : base(guid)
    {
    }

    /// <summary>
    /// Accepts only GameObjects that carry a NetworkUpgradeItem component.
    /// </summary>
    public override bool ValidateAsset(UnityEngine.Object obj)
    {
        GameObject go = obj as GameObject;
        return go != null && go.GetComponent<NetworkUpgradeItem>();
    }
    
    /// <summary>
    /// Every path is rejected, so only the object overload can accept an asset.
    /// </summary>
    public override bool ValidateAsset(string path)
    {
        return false;
    }
}
