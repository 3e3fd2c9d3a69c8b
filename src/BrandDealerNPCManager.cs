/*
 * Builds the brand-dealer NPCs in two phases. PreInitializeBrandDealers loads every cosmetic asset
 * under one key and keeps those whose age and dressing flags match the configured masks. Once the
 * last load returns, it gives each current brand a definition drawn at random without replacement
 * and sets _initialized. Init then spawns dealers only if that has happened and the scene is the
 * network scene. LoadBrandDealers gives each pairing its own walk point from the group named
 * "BrandSofa", and LoadNPC spawns the NPC and its definition from pools with the brand's dialogue.
 * If the asset key returns an empty list, neither onComplete nor _initialized is ever reached.
 */
using ObjectsPools;
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.Dialogues;
using MelroTia.Manager;

[Serializable]
public class BrandDealerNPCManager
{
    /// <summary>
    /// Pairs a brand with the definition drawn for it; these pairs are kept in _definitions from
    /// PreInitializeBrandDealers until LoadBrandDealers spawns them.
    /// </summary>
    private class BrandDealerData
    {
        public BrandID BrandId;
        public RandomNPCDefinition Definition;

        public BrandDealerData(BrandID id, RandomNPCDefinition definition)
        {
            BrandId = id;
            Definition = definition;
        }
    }

    /// <summary>
    /// Serializable so the inspector can fill _brandDialogues, mapping a brand to the dialogue its
    /// dealer uses instead of _defaultDialogue.
    /// </summary>
    [Serializable]
    private class BrandDialogue
    {
        public BrandID Brand;
        public DialogueGraph Dialogue;
    }

    [SerializeField] private BrandDealerController _prefabNPC;
    [SerializeField] private RandomNPCAge _npcAge;
    [SerializeField] private RandomNPCDressing _npcDressing;
    [SerializeField] private DialogueGraph _defaultDialogue;
    [SerializeField] private BrandDialogue[] _brandDialogues = new BrandDialogue[0];

    /// <summary>
    /// Set only after brands have been paired with definitions; Init skips spawning until then.
    /// </summary>
    private bool _initialized;
    private readonly List<BrandDealerData> _definitions = new List<BrandDealerData>();

    private void LoadBrandDealers(Action onFinish = null)
    {
        // With nothing to spawn, onFinish still runs so the caller's init chain goes on.
        if (_definitions.Count <= 0)
        {
            onFinish?.Invoke();
            return;
        }

        var config = UnityEngine.Object.FindObjectOfType<NetworkSceneConfig>();
        WalkpointGroup sofaWPGroup = null;
        Predicate<WalkpointGroup> predicate = x => x.name.CompareTo("BrandSofa") == 0;
        if (config.walkpointGroups.Exists(predicate))
        {
            sofaWPGroup = config.walkpointGroups.Find(predicate);
        }
        var walkPoints = new List<WalkPoint>(sofaWPGroup.walkPoints);
        // Each dealer needs its own point: for example, 3 pairings and 2 walk points logs this
        // error and spawns none.
        if (walkPoints.Count < _definitions.Count)
        {
            Debug.LogError("No enough WalkPoint to initialize brand dealers");
            onFinish?.Invoke();
            return;
        }

        for (var i = 0; i < _definitions.Count; i++)
        {
            // A copy of i, so each callback sees its own index rather than the loop variable's
            // final value.
            var index = i;
            LoadNPC(_definitions[index], walkPoints[0], (brandDealer) =>
            {
                // onFinish fires when the last dealer's Initialize callback runs, without waiting
                // on the callbacks of earlier dealers.
                if (index >= _definitions.Count - 1)
                {
                    onFinish?.Invoke();
                }
            });
            // Dropping the head hands the next point to the next dealer, so points are used in
            // list order.
            walkPoints.RemoveAt(0);
        }
    }

    /// <summary>
    /// Instantiate and calculate position on NPC sofa
    /// </summary>
    private void LoadNPC(BrandDealerData data, WalkPoint wp, Action<BrandDealerController> onFinish = null)
    {
        // A missing point still invokes the callback, with null, so a waiting onFinish is not left
        // pending.
        if (wp == null)
        {
            onFinish?.Invoke(null);
            return;
        }

        Transform anchor;
        if (wp.positionAnchor != null && wp.positionAnchor.anchorPosition != null)
        {
            anchor = wp.positionAnchor.anchorPosition;
        }
        else
        {
            anchor = wp.transform;
        }

        var currentDialogue = _defaultDialogue;
        // There is no break, so if a brand is listed twice, the later entry's dialogue wins.
        foreach (var bd in _brandDialogues)
        {
            if(bd.Brand == data.BrandId)
            {
                currentDialogue = bd.Dialogue;
            }
        }

        var position = anchor.position;
        var rotation = anchor.rotation;
        var brandDealer = (BrandDealerController)SimplePool.Spawn(_prefabNPC, position, rotation);
        // The definition is spawned from the pool as its own object and handed to the dealer, not
        // used directly from data.
        var definition = (RandomNPCDefinition)SimplePool.Spawn(data.Definition, Vector3.zero, Quaternion.identity);
        brandDealer.Initialize(data.BrandId, wp, definition, currentDialogue, onFinish);
    }

    /// <summary>
    /// Get and remove a random definition from the list
    /// </summary>
    private RandomNPCDefinition GetDefinition(BrandID id, ref List<RandomNPCDefinition> list)
    {
        // Draws without replacement, so no two brands get the same definition; the id argument is
        // not used.
        if (list.Count > 0)
        {
            var random = UnityEngine.Random.Range(0, list.Count);
            var value = list[random];
            list.RemoveAt(random);
            return value;
        }

        // When there are more brands than matching definitions, the extra brands are paired with a
        // null definition.
        Debug.LogError("No available RandomNPCDefinition");
        return null;
    }

    /// <summary>
    /// Load all definitions and set values
    /// </summary>
    public void PreInitializeBrandDealers(Action onComplete = null)
    {
        // Clearing first keeps repeated calls from piling up duplicate pairings.
        _definitions.Clear();

        var brands = ManagerSingleton<DataManager>.Instance.network.CurrentBrandDealers;
        // Brands set to None get no dealer.
        brands.RemoveAll(x => x == BrandID.None);

        ManagerSingleton<AssetsManager>.Instance.GetAllAssetsWithKey("RandomNPCCosmetics", (list) =>
        {
            var randomList = new List<RandomNPCDefinition>();
            var completed = 0;
            foreach (var item in list)
            {
                ManagerSingleton<AssetsManager>.Instance.LoadGameAsset<GameObject>(item, (obj) =>
                {
                    if (obj != null)
                    {
                        RandomNPCDefinition definition = obj.GetComponent<RandomNPCDefinition>();
                        // Age and dressing are flag masks; a definition passes only when it shares
                        // at least one bit with each of _npcAge and _npcDressing.
                        if (definition != null && (definition.randomNPCAge & _npcAge) != 0
                        && (definition.randomNPCDressing & _npcDressing) != 0)
                        {
                            randomList.Add(definition);
                        }
                    }
                        // Null and rejected results count too, so pairing runs exactly once, when
                        // the last load returns, in whatever order the loads finish.
                        if (++completed >= list.Count)
                        {
                            foreach (var id in brands)
                            {
                                var def = GetDefinition(id, ref randomList);
                                _definitions.Add(new BrandDealerData(id, def));
                            }
                            // A throwing onComplete is logged and _initialized is still set.
                            try
                            {
                                onComplete?.Invoke();
                            }
                            catch (Exception e)
                            {
                                Debug.LogError($"PreInitializeBrandDealers.onComplete :: {e}");
                            }
                            
                            _initialized = true;
                        }

                }, null);
            }
        });
    }

    public void Init(Action onFinish = null)
    {
        // Outside the network scene, or before pre-initialization, onFinish runs at once and no
        // dealer spawns.
        if (_initialized && ManagerSingleton<MelroTia.Manager.SceneManager>.Instance.InNetwork)
        {
            LoadBrandDealers(onFinish);
        }
        else
        {
            onFinish?.Invoke();
        }
    }

    /// <summary>
    /// Empty hooks, called from NPCManager's OnEnable and OnDisable.
    /// </summary>
    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }
}
