/*
 * Creates and places the player character and the companion drone in the active scene, and
 * registers them with ReferencesManager under "player" and "dron". A spawn pose comes from a
 * one-shot forced spawn point if one was set. Otherwise it comes from a WalkPoint anchor looked up
 * by PreferredAnchor, falling back to an anchor flagged as default. FinishInit drives the usual
 * flow: once scene art is loaded, it spawns the player and asks DataManager to spawn and refresh
 * the drone. It also instantiates item prefabs under a parent and hands the result to a callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MelroTia.Manager;
using MelroTia.Paths;

public class SpawnerManager : ManagerSingleton<SpawnerManager>
{
    [SerializeField] public GameObject playerPrefabFemale;
    [SerializeField] public GameObject playerPrefabMale;
    [SerializeField] public GameObject dronPrefab;
    [SerializeField] public RuntimeAnimatorController manequin_animator;
    [SerializeField] public GameObject manequinFullBodyMale;
    [SerializeField] public GameObject manequinTorsoMale;
    [SerializeField] public GameObject manequinPantsMale;
    [SerializeField] public GameObject manequinFullBodyFemale;
    [SerializeField] public GameObject manequinTorsoFemale;
    [SerializeField] public GameObject manequinPantsFemale;
    [SerializeField] public GameObject manequinHeadMale;
    [SerializeField] public GameObject manequinHeadFemale;
    [SerializeField] public GameObject scooterPrefab;
    [SerializeField] public GameObject scooterHandlebarPrefab;
    [SerializeField] public GameObject monocyclePrefab;
    [SerializeField] public TrendActivePoint trendActivePointPrefab;
    public GameObject    quad;

    /// <summary>
    /// Current player instance; ReallySpawnPlayer and ResetSpawnedPlayer destroy the previous one
    /// before assigning a new one.
    /// </summary>
    [HideInInspector] public GameObject Player;
    [HideInInspector] public GameObject Dron;

    /// <summary>
    /// Name of the WalkPoint GameObject to spawn at; when no WalkPoint has this name, GetAnchor
    /// falls back to the default anchor.
    /// </summary>
    public string PreferredAnchor { get; set; } = string.Empty;

    /// <summary>
    /// One-shot overrides where null means none; the next spawn that reads one sets it back to
    /// null.
    /// </summary>
    private SpawnPoint forcedPlayerSpawnPoint;
    private SpawnPoint forcedDronSpawnPoint;

    /// <summary>
    /// A class rather than a struct, so a null reference can mean that no forced point is set.
    /// </summary>
    private class SpawnPoint
    {
        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
    }

    protected override void InitializeImpl(System.Action _onFinished)
    {
        SetupStores(true);
        _onFinished?.Invoke();
    }

    public override void Reinit(System.Action _onFinished)
    {
        SetupStores(false);
        _onFinished?.Invoke();
    }

    public void SpawnDrone(Transform t)
    {
        // Spawns only when nothing is registered under "dron", so repeated calls do not create a
        // second drone.
        if (dronPrefab != null && ReferencesManager.GetObject("dron") == null)
        {
            if (forcedDronSpawnPoint == null)
            {
                // t.right is unit length, so the drone appears one unit to the right of t; for
                // example, t at the origin facing +z gives (1,0,0).
                Dron = Instantiate(dronPrefab, t.position + t.right, t.rotation);
            }
            else
            {
                Dron = Instantiate(dronPrefab, forcedDronSpawnPoint.position, forcedDronSpawnPoint.rotation);
                forcedDronSpawnPoint = null;
            }
            Dron.name = "dron";
            Dron.GetComponent<Dron>().Init(false);
            // Registering under "dron" is what the guard above checks on later calls.
            ReferencesManager.RegisterObject("dron", Dron);
        }
    }

    /// <summary>
    /// Unlike SpawnDrone, this neither checks nor registers "dron", so any number of these drones
    /// can coexist; the caller gets the Dron component after InitCustom.
    /// </summary>
    public Dron SpawnRandomDrone(Vector3 position, Quaternion rotation, ItemID customDronID)
    {
        var dron = Instantiate(dronPrefab, position, rotation).GetComponent<Dron>();
        dron.InitCustom(customDronID);
        return dron;
    }

    /// <summary>
    /// Recreates the player at its current pose, re-reading the youtuber sex so the prefab matches
    /// its current value; does nothing when no player exists.
    /// </summary>
    public void ResetSpawnedPlayer()
    {
        if (Player != null)
        {
            var _pos = Player.transform.position;
            var _rot = Player.transform.rotation;
            // Unity defers Destroy to the end of the frame, so the old object lingers briefly
            // alongside the new one.
            Destroy(Player);
            var sex = ManagerSingleton<DataManager>.get.youtuber.sex;
            Player = Instantiate(sex == ESex.Male ? playerPrefabMale : playerPrefabFemale, _pos, _rot);
            Player.name = "Player";
            ReferencesManager.RegisterObject("player", Player);
        }
    }

    public void ForcePlayerSpawnPoint(Vector3 position, Quaternion rotation)
    {
        forcedPlayerSpawnPoint = new SpawnPoint()
        {
            position = position,
            rotation = rotation
        };
    }

    public void ForceDronSpawnPoint(Vector3 position, Quaternion rotation)
    {
        forcedDronSpawnPoint = new SpawnPoint()
        {
            position = position,
            rotation = rotation
        };
    }

    /// <summary>
    /// A forced point takes priority over anchors; the forced point is consumed only on this path.
    /// </summary>
    public void SpawnPlayer()
    {
        if (forcedPlayerSpawnPoint == null)
        {
            var anchor = GetAnchor(PreferredAnchor);
            if (anchor != null)
            {
                Debug.Log("Player Spawn = " + anchor.name);
                ReallySpawnPlayer(anchor.transform.position, anchor.transform.rotation);
            }
            else
            {
                if (string.IsNullOrEmpty(PreferredAnchor))
                {
                    Debug.LogError($"MISSING DEFAULT ANCHOR TO SPAWN PLAYER SCENE={UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
                }
                else
                {
                    Debug.LogError($"MISSING ANCHOR WITH NAME [{PreferredAnchor}] TO SPAWN PLAYER SCENE={UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
                }
                // Returns without spawning, leaving PreferredAnchor, the forced point and any
                // existing Player untouched.
                return;
            }
        }
        else
        {
            ReallySpawnPlayer(forcedPlayerSpawnPoint.position, forcedPlayerSpawnPoint.rotation);
            forcedPlayerSpawnPoint = null;
        }

        // In "Home_Basic" the preferred anchor is kept for later spawns; in every other scene it
        // is cleared, so the next spawn there uses the default anchor.
        if (ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene.ToString() != "Home_Basic")
        {
            PreferredAnchor = "";
        }
    }

    /// <summary>
    /// Repositions the existing Player without recreating it, using the same anchor lookup and
    /// fallback; Player must be set whenever an anchor is found.
    /// </summary>
    public void MovePlayerToDefAnchor()
    {
        var anchor = GetAnchor(PreferredAnchor);
        if (anchor != null)
        {
            Player.transform.position = anchor.transform.position;
            Player.transform.rotation = anchor.transform.rotation;
        }
    }

    private void SetupStores(bool with_reset)
    {
    }

    public override void FinishInit(System.Action _onFinished)
    {
        // When scene art is not loaded yet, nothing is spawned, but _onFinished is still invoked.
        if (ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.sceneArtLoaded)
        {
            SpawnPlayer();
            ManagerSingleton<DataManager>.get.drone.SpawnAndRefreshDrone(null);
        }
        _onFinished?.Invoke();
    }

    /// <summary>
    /// Scans every active WalkPoint. An exact GameObject name match wins, otherwise the default
    /// anchor is used. If several objects match, or several are default, the last one in the array
    /// is kept. Returns null when neither exists.
    /// </summary>
    public WalkPoint GetAnchor(string name)
    {
        WalkPoint anchor = null;
        WalkPoint defaultanchor = null;
        WalkPoint[] anchors = FindObjectsOfType<WalkPoint>();
        foreach (WalkPoint c_anchor in anchors)
        {
            if (c_anchor.defaultAnchor)
                defaultanchor = c_anchor;
            if (name == c_anchor.name)
            {
                anchor = c_anchor;
            }
        }
        if (anchor == null)
            anchor = defaultanchor;

        return anchor;
    }

    public Transform GetDefaultAnchor()
    {
        // Passes an empty name to land on the default-anchor fallback.
        WalkPoint anchor = GetAnchor("");
        if (anchor != null)
            return anchor.transform;

        Debug.LogError($"MISSING DEFAULT ANCHOR TO SPAWN PLAYER SCENE={UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
        return null;
    }

    public void Finish()
    {
    }

    /// <summary>
    /// Loading is asynchronous, so the result arrives only through the callback. The callback gets
    /// the new GameObject with an identity local transform under parent, or null when the prefab
    /// could not be loaded.
    /// </summary>
    public void SpawnItem(ItemID item, Transform parent, System.Action<GameObject> callback)
    {
        DB.Inventory.LoadItemPrefab(item, (Item it) =>
        {
            if (it != null)
            {
                Item newItem = GameObject.Instantiate<Item>(it, parent);
                newItem.transform.localPosition = Vector3.zero;
                newItem.transform.localRotation = Quaternion.identity;
                newItem.transform.localScale = Vector3.one;

                //Fix cameraCulling
                if (parent != null && parent.gameObject != null)
                {
                    newItem.gameObject.layer = parent.gameObject.layer;
                    // Copies the layer only to direct children; deeper descendants keep their own
                    // layer.
                    for (int childCount = newItem.transform.childCount, i = 0; i < childCount; i++)
                    {
                        newItem.transform.GetChild(i).gameObject.layer = parent.gameObject.layer;
                    }
                }

                callback?.Invoke(newItem.gameObject);
                return;
            }
            callback?.Invoke(null);
        });
    }

    /// <summary>
    /// Shared spawn step for both the forced-point and the anchor paths of SpawnPlayer.
    /// </summary>
    private void ReallySpawnPlayer(Vector3 position, Quaternion rotation)
    {
        if (Player != null) Destroy(Player);
        var sex = ManagerSingleton<DataManager>.get.youtuber.sex;
        Player = Instantiate(sex == ESex.Male ? playerPrefabMale : playerPrefabFemale, position, rotation);
        Player.name = "Player";
        ReferencesManager.RegisterObject("player", Player);
    }
}
