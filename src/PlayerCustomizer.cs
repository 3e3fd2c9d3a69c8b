/*
 * Builds a character's look at runtime from item prefabs: each load puts on the default naked
 * parts first, then the chosen parts, and a part of a given type replaces whatever was worn for
 * that type. Prefabs are fetched once per ItemID and cached in _loadedBodyParts. Each one is
 * instantiated and given its variant. Then either its first anchor child is moved onto the player
 * and rebound to the skeleton captured in Awake, or, for material-only items, its materials and
 * textures are copied onto the head, face or clothing renderers. Skin tones and tattoos are kept
 * in fields so they can be re-applied when clothing arrives later. ActiveBodyPart decides which
 * parts may be visible together. The two load phases share the partsToLoad counter and the
 * onComplete field, so the second phase starts only from the first phase's completion.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DB;
using UnityEngine;
using Steamworks;
using UnityEngine.Events;

public class PlayerCustomizer : MonoBehaviour
{



    /// <summary>
    /// Loaded before every selected set so each region has a default; SaveCurrentCustom also adds
    /// each non-null one to the current dressing space if it has no row there.
    /// </summary>
    [SerializeField]
    Item[] nudeCharParts; // Starting naked body parts

    /// <summary>
    /// Parent for the head-worn types listed in GetBodyPartParent; every other type is attached
    /// under this component's own transform.
    /// </summary>
    [SerializeField]
    public Transform headParent; // Hat and hair Parent
    [SerializeField]
    public SkinnedMeshRenderer headSkin; // Skin renderer for the head
    /// <summary>
    /// Eyes and mouth items swap their materials into this renderer, and EnableHead hides it
    /// together with headSkin.
    /// </summary>
    [SerializeField]
    public SkinnedMeshRenderer faceSkin; // Skin renderer for the face
    /// <summary>
    /// These textures and tone materials are remembered after being applied, so SetSkinTone,
    /// ChangeTorsoSkin and ChangeLegsSkin can put them onto parts that are loaded or replaced
    /// later; ResetEquippedParts clears them all.
    /// </summary>
    Texture headTattoo; // Head tattoo
    Texture torsoTattoo; // Torso tattoo
    Texture legsTattoo; // Legs tattoo
    Texture facialFeature; // Facial feature
    Material skinHeadTone; // Head skin material
    Material skinTorsoTone; // Torso skin material
    Material skinLegsTone; // Legs skin material
    Material skinShoesTone; // Shoes skin material
    /// <summary>
    /// The hat's own hair gradient, read when the hat is applied; ApplyHairColorToHat falls back to
    /// it when the hair part has no hair material.
    /// </summary>
    Texture hatDefGradient;


    /// <summary>
    /// Cache of fetched prefabs by ItemID, kept for the component's lifetime so later loads of the
    /// same id skip the fetch. An entry exists from the moment a fetch starts and is removed if the
    /// fetch returns null.
    /// </summary>
    private readonly Dictionary<ItemID, LoadedBodyPart> _loadedBodyParts =
        new Dictionary<ItemID, LoadedBodyPart>();

    // Empty asset to set into _loadedBodyParts dictionary, it will be filled once the item is loaded.
    // OnLoaded can be used as callback when the item load finishes.
    private class LoadedBodyPart
    {
        public Item Asset;
        /// <summary>
        /// Stays true until a non-null asset is set; while it is true, LoadBodyPart queues its work
        /// on OnLoaded instead of applying the part.
        /// </summary>
        public bool IsLoading;
        public Action OnLoaded;

        public LoadedBodyPart()
        {
            Asset = null;
            IsLoading = true;
        }

        /// <summary>
        /// A null asset leaves the entry loading and keeps the queued callbacks; a non-null asset
        /// runs them once and clears them so they cannot run again.
        /// </summary>
        public void SetAsset(Item asset)
        {
            Asset = asset;
            IsLoading = asset == null;
            if (asset != null)
            {
                OnLoaded?.Invoke();
                OnLoaded = null;
            }
        }
    }

    /// <summary>
    /// Holds at most one part per item type; material-only types get an entry with no GameObject.
    /// </summary>
    public Dictionary<InventoryItemType, BodyPart> EquippedParts { get; private set; } = new Dictionary<InventoryItemType, BodyPart>();

    /// <summary>
    /// Material copies made by ApplySkinRend; they are released only in OnDestroy.
    /// </summary>
    private readonly List<Material> _loadedMaterials = new List<Material>();

    static readonly string headParentName = "Bip001 Head";
    static readonly string headSkinNameF = "head_f_nacked"; // Head included in prefab
    static readonly string headSkinNameM = "head_player_m"; // Head included in prefab
    static readonly string faceSkinName = "face";
    static readonly string eyesMatName = "eyes";
    static readonly string mouthMatName = "mouth";
    /// <summary>
    /// Shader texture property names passed to SetTexture and GetTexture.
    /// </summary>
    static readonly string tattoTexName = "_tattoo";
    static readonly string facialTexName = "_facialFeature";

    /// <summary>
    /// Lowercase substrings searched for in lowercased material names. Matching uses Contains, so
    /// _skin also matches a name like mat_skin_torso, which equally contains _skin_torso.
    /// </summary>
    static readonly string headMatName = "head";
    static readonly string torsoMatName = "torso";
    static readonly string legsMatName = "legs";
    static readonly string shoesMatName = "shoes";
    static readonly string skinName = "_skin";
    static readonly string skinTorsoName = "_skin_torso";
    static readonly string skinLegsName = "_skin_legs";
    static readonly string skinShoesName = "_skin_shoes";
    static readonly string hairName = "hair";
    static readonly string hairTexName = "_hair_gradient";

    /// <summary>
    /// Every Transform under this object when Awake ran, the object itself included. Bones of parts
    /// attached later are not in it, so ProcessSkinnedMesh lookups resolve only to the player's own
    /// skeleton.
    /// </summary>
    List<Transform> allOriginalBones;

    /// <summary>
    /// Completion callback of the phase now loading; LoadNakedBodyParts and LoadSelectedBodyParts
    /// each overwrite it along with partsToLoad.
    /// </summary>
    Action onComplete;
    /// <summary>
    /// Parts still expected in the current phase; OnPartLoaded counts it down and fires onComplete
    /// when it reaches zero.
    /// </summary>
    int partsToLoad;

    /// <summary>
    /// An existing entry is kept, so callbacks already queued on it survive a second request.
    /// </summary>
    private void AddLoadedBodyPart(ItemID id)
    {
        if (!_loadedBodyParts.ContainsKey(id))
            _loadedBodyParts.Add(id, new LoadedBodyPart());
    }

    /// <summary>
    /// With no entry for the id, the callback is dropped.
    /// </summary>
    private void RegisterLoadedBodyPartListener(ItemID id, Action onLoaded)
    {
        if (_loadedBodyParts.ContainsKey(id))
            _loadedBodyParts[id].OnLoaded += onLoaded;
    }
    
    /// <summary>
    /// Creates the entry if needed, then stores the asset, which runs any callbacks queued while it
    /// was loading.
    /// </summary>
    private void SetLoadedBodyPart(ItemID id, Item asset)
    {
        AddLoadedBodyPart(id);
        _loadedBodyParts[id].SetAsset(asset);
    }
    
    // Store the original bones of the player Model.
    void Awake()
    {
        // Taken once, before any part is attached. GetComponentsInChildren without arguments skips
        // inactive objects, so bones under inactive children are not included.
        allOriginalBones = new List<Transform>(transform.GetComponentsInChildren<Transform>());
    }

    void OnDestroy()
    {
        // Only the material copies this component created are destroyed; cached prefabs are left
        // alone.
        for (var i = 0; i < _loadedMaterials.Count; i++)
            Destroy(_loadedMaterials[i]);

        _loadedMaterials.Clear();
    }

    public void LoadDBCustomization(Action onComplete = null)
    {
        // For each character part type, the first equipped current-dressing row of that type is
        // loaded with its stored skin variant; types with no row keep the naked default.
        InventoryItemType[] parts = BodyPart.CharacterParts;
        var invItems = DataManager.get.db.Inventory.FillData(i => i.space == InventorySpace.CurrentDressing && i.equiped);
        var bodyPartsToLoad = new List<BodyPartToLoad>();
        foreach (var part in parts)
        {
            DB.Inventory item = invItems.Find(i => i.type == part);
            if (item != null)
                bodyPartsToLoad.Add(new BodyPartToLoad(new ItemID(item.id_item), item.skin_variant, false));
        }
        // The previous look is wiped first. After loading, parts hidden by the visibility rules
        // are destroyed and dropped from EquippedParts (hair excepted), so they are not kept as
        // equipped.
        LoadCustomization(bodyPartsToLoad, true, () =>
        {
            DeleteDisableBodyParts();
            onComplete?.Invoke();
        });
    }

    public void LoadCustomization(List<ItemID> bodyParts, bool initEquippedParts, Action onComplete = null, bool randomVariant = false)
    {
        // Every item gets variant -1, the only value for which randomVariant takes effect in
        // LoadBodyPartImpl.
        List<BodyPartToLoad> bodyPartsToLoad = new List<BodyPartToLoad>();

        foreach (var item in bodyParts)
            bodyPartsToLoad.Add(new BodyPartToLoad(item, -1, randomVariant));

        LoadCustomization(bodyPartsToLoad, initEquippedParts, onComplete);
    }

    public void LoadCustomization(Dictionary<InventoryItemType, BodyPart> bodyPart, bool initEquippedParts, Action onComplete = null)
    {
        List<BodyPartToLoad> bodyPartsToLoad = new List<BodyPartToLoad>();

        // Each part keeps its stored variant and no random variant is chosen.
        foreach (var item in bodyPart.Values)
            bodyPartsToLoad.Add(new BodyPartToLoad(item.ID, item.Variant, false));

        LoadCustomization(bodyPartsToLoad, initEquippedParts, onComplete);
    }

    // Load the body parts list to the Player
    private void LoadCustomization(List<BodyPartToLoad> bodyPartsToLoad, bool initEquippedParts, Action onComplete = null)
    {
        // Without a reset the current parts stay and are replaced type by type as the new ones
        // arrive.
        if (initEquippedParts)
            ResetEquippedParts();

        // Naked parts go on first, so a selected part of the same type, applied later, replaces
        // the naked one through AddBodyPartToDictionary.
        LoadNakedBodyParts(() =>
        {
            LoadSelectedBodyParts(bodyPartsToLoad, onComplete);
        });
    }

    private void LoadNakedBodyParts(Action onComplete)
    {
        // With no naked parts configured, the next phase starts at once and synchronously.
        this.onComplete = onComplete;
        if (nudeCharParts == null || nudeCharParts.Length == 0)
        {
            this.onComplete?.Invoke();
            return;
        }
        
        // Load the default naked pieces
        partsToLoad = nudeCharParts.Length;
        // The counter is set before the loop because cached prefabs apply and call OnPartLoaded
        // synchronously inside it. A repeated id that is still loading is queued on its cache
        // entry and still counts once per request.
        foreach (Item itemPref in nudeCharParts)
        {
            LoadBodyPart(itemPref.id, -1, OnPartLoaded);
        }
    }
    
    private void LoadSelectedBodyParts(List<BodyPartToLoad> bodyPartsToLoad, Action onComplete)
    {
        // Wrapped so that, once every part has arrived in whatever order the asynchronous loads
        // finish, the mask and then the hat rules run again. When both have GameObjects, the hat
        // pass finds the mask visible, hides it and the hair, and shows the hat, so the hat wins.
        this.onComplete = () =>
        {
            if (EquippedParts.ContainsKey(InventoryItemType.Mask) && EquippedParts[InventoryItemType.Mask].GameObj != null)
                ActiveBodyPart(InventoryItemType.Mask, true);

            if (EquippedParts.ContainsKey(InventoryItemType.Hat) && EquippedParts[InventoryItemType.Hat].GameObj != null)
                ActiveBodyPart(InventoryItemType.Hat, true);

            onComplete?.Invoke();
        };

        // A null or empty list completes immediately, still running the mask and hat pass.
        if (bodyPartsToLoad == null || bodyPartsToLoad.Count <= 0)
        {
            this.onComplete?.Invoke();
            return;
        }

        partsToLoad = bodyPartsToLoad.Count;
        foreach (var part in bodyPartsToLoad)
        {
            LoadBodyPart(part.ID, part.Variant, OnPartLoaded, part.RandVariant);
        }
    }

    private void ResetEquippedParts()
    {
        // Only the GameObjects are destroyed here; the dictionary is then replaced, not cleared,
        // so nothing changes while its keys are being iterated.
        if (EquippedParts != null && EquippedParts.Values.Count > 0)
        {
            // Destroy old body parts GO
            foreach (InventoryItemType key in EquippedParts.Keys)
                DestroyBodyPart(key);
        }

        EquippedParts = new Dictionary<InventoryItemType, BodyPart>();
        // Clearing these keeps the previous look's tattoos and tones off the new parts; the tone
        // materials themselves stay in _loadedMaterials until OnDestroy.
        headTattoo = null;
        torsoTattoo = null;
        legsTattoo = null;
        facialFeature = null;
        skinHeadTone = null;
        skinTorsoTone = null;
        skinLegsTone = null;
        skinShoesTone = null;
        hatDefGradient = null;
    }

    // Delegated method from item load
    public void OnPartLoaded(Item itemPref)
    {
        // Also reached when a prefab fetch returns null, since LoadBodyPart reports that case too,
        // so a missing item still counts down.
        partsToLoad--;
        if (partsToLoad == 0)
            onComplete?.Invoke();
    }

    // Save the character customization into inventory
    public void SaveCurrentCustom(bool deletePreviousClothes = false)
    {
        // Data base current dressed clothes
        var currentDressedClothes = DataManager.get.db.Inventory.GetInventory(InventorySpace.CurrentDressing);
        
        // Delete old "current dressing" items and not needed body parts
        DataManager.get.db.Inventory.DeleteData(inv => inv.space == InventorySpace.CurrentDressing);
        // The old rows were read before the delete so their amounts and the leftover items
        // survive. Hidden parts are dropped next, so only visible parts, plus hair, are written as
        // equipped.
        DeleteDisableBodyParts();
        // Save the new equipped current dressing items and add it if needed
        foreach (var bodyPart in EquippedParts.Values)
        {
            // Matched by id only, so the amount carries over even if the variant changed. Example:
            // a row for item A with amount 2 gives A amount 2 again, while an item with no row
            // gets amount 1.
            var item = currentDressedClothes.Find(i => i.id_item == bodyPart.ID.ToString());
            int amount = 1;
            if (item != null)
            {
                amount = item.amount;
                currentDressedClothes.Remove(item);
            }
            
            // Equipped parts pass true as the fourth argument; leftovers and naked parts below
            // pass false.
            DataManager.get.db.Inventory.AddItem(bodyPart.ID, amount, InventorySpace.CurrentDressing, true, bodyPart.Variant, 0f, ItemState.Fine, true);
        }
        
        // Save the previous dressing items, from prior equipped, now deprecated
        if (!deletePreviousClothes)
        {
            // Rows that were in the current dressing space but are no longer equipped go back with
            // their old amount and variant, unless deletePreviousClothes drops them.
            foreach (var item in currentDressedClothes)
                DataManager.get.db.Inventory.AddItem(new ItemID(item.id_item), item.amount, InventorySpace.CurrentDressing, false, item.skin_variant, 0f, ItemState.Fine, true);
        }

        // A naked part is added only if no current-dressing row for it exists yet, including rows
        // written above.
        foreach (Item part in nudeCharParts)
        {
            if (part != null)
            {
                string itemID = part.id.ToString();
                if (DataManager.get.db.Inventory.GetData(i => i.space == InventorySpace.CurrentDressing && i.id_item == itemID) == null)
                    DataManager.get.db.Inventory.AddItem(part.id, 1, InventorySpace.CurrentDressing, false, -1, 0f, ItemState.Fine, true);
            }
        }
    }

    /// <summary>
    /// Returns null when nothing of that type is equipped.
    /// </summary>
    public BodyPart GetBodyPart(InventoryItemType type)
    {
        EquippedParts.TryGetValue(type, out BodyPart bodyPart);
        return bodyPart;
    }

    /// <summary>
    /// True only for the same id and the same variant; the default -1 matches only parts equipped
    /// with -1. A null or destroyed item gives false.
    /// </summary>
    public bool HasItemEquipped(Item item, int variant = -1)
    {
        if (item)
        {
            EquippedParts.TryGetValue(item.itemType, out BodyPart bodyPart);
            return bodyPart != null && bodyPart.ID == item.id && bodyPart.Variant == variant;
        }
        return false;
    }

    // This method serves to make the player visibility functional. In this way, when a change happens in the Costumizer, the PlayerVisibility renderers are refreshed.
    private void RefreshVanishRenderers()
    {
        if (transform != null)
        {
            // GetComponentInParent also checks this object, so the component may sit here or on
            // any parent.
            var vanish = transform.GetComponentInParent<PlayerVisibility>();
            // Seach for character visibility component
            if (vanish != null)
                vanish.LoadRenderers();
        }
    }

    // This method gives the ability to load the Body parts on Runtime
    public void LoadBodyPart(ItemID itemID, int skinVariant = -1, Action<Item> onComplete = null, bool randomVariant = false)
    {
        // A cached, finished prefab is applied and reported synchronously. A prefab still being
        // fetched gets the work queued on its entry. An unknown id gets a placeholder and an
        // asynchronous fetch, so later requests for the same id join the queue instead of fetching
        // again.
        if (_loadedBodyParts.ContainsKey(itemID))
        {
            if (_loadedBodyParts[itemID].IsLoading)
                RegisterLoadedBodyPartListener(itemID, () =>
                {
                    LoadBodyPartImpl(_loadedBodyParts[itemID].Asset, skinVariant, randomVariant);
                    onComplete?.Invoke(_loadedBodyParts[itemID].Asset);
                });
            else
            {
                LoadBodyPartImpl(_loadedBodyParts[itemID].Asset, skinVariant, randomVariant);
                onComplete?.Invoke(_loadedBodyParts[itemID].Asset);
            }
        }
        else
        {
            AddLoadedBodyPart(itemID);
            // On success the entry is filled before applying, which also runs work queued by other
            // requests. On a null result the entry is removed so a later request tries again, and
            // the caller is still called, with null.
            DB.Inventory.LoadItemPrefab(itemID, (Item itemPref) =>
            {
                if (itemPref != null)
                {
                    SetLoadedBodyPart(itemID, itemPref);
                    LoadBodyPartImpl(itemPref, skinVariant, randomVariant);
                }
                else
                    _loadedBodyParts.Remove(itemID);
                onComplete?.Invoke(itemPref);
            });
        }
    }

    private void LoadBodyPartImpl(Item itemPref, int skinVariant, bool randomVariant)
    {
        // A random variant is chosen only when none was given, random was asked for and the item
        // has variants. Variants flagged lockForRandoms are excluded, and the pick is mapped back
        // to its index in the full list. Example: A, B(locked), C, D(locked) leave A and C;
        // Range(0, 2) returns 0 or 1, since the integer upper bound is exclusive; 1 picks C, index
        // 2. If all are locked the variant stays -1.
        if (skinVariant == -1 && randomVariant && itemPref.HasCustomVariants && itemPref.Customizer != null && itemPref.Customizer.HasVariants)
        {
            List<ItemCustomization> allVariants = new List<ItemCustomization>(itemPref.Customizer.ItemVariants);
            List<ItemCustomization> notLockedForRandom = allVariants.FindAll(ic => !ic.lockForRandoms);
            if (notLockedForRandom.Count > 0)
            {
                int randVariant = UnityEngine.Random.Range(min: 0, notLockedForRandom.Count);
                skinVariant = allVariants.IndexOf(notLockedForRandom[randVariant]);
            }
        }
        EquipBodyPart(itemPref, skinVariant);
    }

    // This method gives the ability to Equip, Unequip or switch the Body parts on Player on Runtime
    private void EquipBodyPart(Item itemPref, int skinVariant = -1)
    {
        // Re-equipping the same item and variant rebuilds nothing; it only re-runs the visibility
        // rules for its type.
        if (HasItemEquipped(itemPref, skinVariant))
        {
            InventoryItemType type = itemPref.itemType;
            bool active = GetBodyPart(type).GameObj != null;
            ActiveBodyPart(type, active);
            return;
        }

        if (itemPref != null)
        {
            // The variant is applied to a copy so the cached prefab stays untouched. The copy is
            // destroyed once ApplyBodyPart has moved its anchor child onto the player.
            Item itemInst = Instantiate(itemPref);

            if (itemInst.HasCustomVariants)
                itemInst.Customizer.ApplyVariant(skinVariant);

            ApplyBodyPart(itemInst, skinVariant);
            Destroy(itemInst.gameObject);
        }
    }

    // The ApplyItem function works deppending on the item type
    private void ApplyBodyPart(Item item, int skinVariant)
    {
        // Registering first destroys the previous GameObject of this type, so the steps below deal
        // only with the new part.
        InventoryItemType type = item.itemType;
        BodyPart bodyPart = AddBodyPartToDictionary(item, skinVariant);

        switch (type)
        {
            case InventoryItemType.Skin:
                ApplySkinItem(item);
                break;

            case InventoryItemType.Eyes:
                ApplyEyesItem(item);
                break;

            case InventoryItemType.Mouth:
                ApplyMouthItem(item);
                break;

            case InventoryItemType.TattooTorso:
            case InventoryItemType.FacialFeature:
            case InventoryItemType.TattooHead:
            case InventoryItemType.TattooLegs:
                SetTexItem(item);
                break;

            case InventoryItemType.Hair:
                // Hair recolours the currently equipped hat, if there is one.
                ApplyHairColorToHat(GetBodyPart(InventoryItemType.Hat), bodyPart);
                break;

            case InventoryItemType.Hat:
                // The hat's own gradient is remembered so ApplyHairColorToHat can restore it when
                // hair provides none.
                hatDefGradient = GetMatTexture(bodyPart.Rend, hairName, hairTexName);
                break;

            case InventoryItemType.Torso:
                ChangeTorsoSkin(bodyPart);
                break;

            case InventoryItemType.Legs:
                ChangeLegsSkin(bodyPart);
                break;

            case InventoryItemType.Shoes:
                // Shoes take a tone only once a skin item has set the shoes tone.
                if (skinShoesTone)
                    ChangeShoesSkin(bodyPart);
                break;

            case InventoryItemType.Dress:
                ChangeLegsSkin(bodyPart);
                ChangeTorsoSkin(bodyPart);
                break;
        }

        // Material-only items have no GameObject, so nothing is attached. The visibility call for
        // their type then reaches only the default case and changes nothing.
        if (bodyPart.GameObj != null)
            AddPartToPlayer(type, bodyPart);

        bool active = bodyPart.GameObj != null;
        ActiveBodyPart(type, active);
        RefreshVanishRenderers();
    }

    /// <summary>
    /// Applies the remembered legs tone and tattoo to the material named _skin_legs; a dress gets
    /// both this and the torso version.
    /// </summary>
    private void ChangeLegsSkin(BodyPart bodyPart)
    {
        if (skinLegsTone)
            ChangeMatTone(bodyPart.Rend, skinLegsName, skinLegsTone);
        if (legsTattoo != null)
            ChangeMatTexture(bodyPart.Rend, legsTattoo, skinLegsName, tattoTexName);
    }

    private void ChangeTorsoSkin(BodyPart bodyPart)
    {
        if (skinTorsoTone)
            ChangeMatTone(bodyPart.Rend, skinTorsoName, skinTorsoTone);
        if (torsoTattoo != null)
            ChangeMatTexture(bodyPart.Rend, torsoTattoo, skinTorsoName, tattoTexName);
    }

    private void ChangeShoesSkin(BodyPart bodyPart)
    {
        if (skinShoesTone)
            ChangeMatTone(bodyPart.Rend, skinShoesName, skinShoesTone);
    }

    /// <summary>
    /// Only the first child of AnchorCosmetic becomes the part, and only for types that are not
    /// material-only. Only the listed mesh types keep a renderer, so tone and tattoo changes on
    /// other types find none.
    /// </summary>
    private BodyPart AddBodyPartToDictionary(Item item, int skinVariant)
    {
        InventoryItemType type = item.itemType;

        GameObject partGO;
        Renderer rend = null;
        bool specialCase = false;

        // Delete old partGO from that type
        DestroyBodyPart(type);

        // Set the GO child
        partGO = !IsMatPart(type) && item.AnchorCosmetic.childCount > 0 ? item.AnchorCosmetic.GetChild(0).gameObject : null;
        if (partGO != null)
        {
            // It has to be a mesh
            if (type is InventoryItemType.Torso or InventoryItemType.Legs or InventoryItemType.Shoes or InventoryItemType.Hair or InventoryItemType.Hat or InventoryItemType.Dress)
                rend = partGO.GetComponentInChildren<Renderer>();
        }
        // Only dresses and masks read the special flag from their ItemActionClothes;
        // ActiveBodyPart uses it for shoes and head parts.
        if (type == InventoryItemType.Dress || type == InventoryItemType.Mask)
        {
            ItemActionClothes itemC = item.GetComponentInChildren<ItemActionClothes>();
            if (itemC)
                specialCase = itemC.specialCase;
        }
        var bodyPart = new BodyPart(partGO, item.id, skinVariant, rend, specialCase);
        // Overwrites any previous entry for this type, whose GameObject was destroyed above.
        EquippedParts[type] = bodyPart;
        return bodyPart;
    }
    
    /// <summary>
    /// The entry stays in EquippedParts; only its GameObject goes, and the next entry written for
    /// the type replaces it.
    /// </summary>
    private void DestroyBodyPart(InventoryItemType type)
    {
        if (EquippedParts.ContainsKey(type))
        {
            GameObject partGO = EquippedParts[type].GameObj;
            if (partGO)
                Destroy(partGO);
        }
    }

    private void AddPartToPlayer(InventoryItemType type, BodyPart bodyPart)
    {
        if (bodyPart != null && bodyPart.GameObj != null)
        {
            GameObject partGO = bodyPart.GameObj;
            Transform partTransf = bodyPart.GameObj.transform;
            Transform bodyGO = GetBodyPartParent(type);
            // Local position, rotation and scale are reset so the part sits exactly on its new
            // parent.
            partTransf.SetParent(bodyGO);
            partTransf.localPosition = Vector3.zero;
            partTransf.localRotation = Quaternion.identity;
            partTransf.localScale = Vector3.one;

            // The player's layer is copied to the part and all its children.
            partGO.ChangeLayerRecursive(gameObject.layer);

            SkinnedMeshRenderer skinMR = partTransf.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinMR != null)
            {
                // Skinned parts of these types are rebound to the player's skeleton; hair and hat
                // are not in the list and keep their own bones under headParent.
                if (type is InventoryItemType.Torso or InventoryItemType.Legs or InventoryItemType.Dress or InventoryItemType.Shoes or InventoryItemType.Glasses or InventoryItemType.Mask or
                    InventoryItemType.Piercing or InventoryItemType.Beard or InventoryItemType.Headphones)
                    ProcessSkinnedMesh(skinMR);
            }

            // Only an Animator on the part's root object is removed; children are not checked.
            Animator animator = partTransf.GetComponent<Animator>();
            if (animator != null)
                Destroy(animator);
        }
    }

    private Transform GetBodyPartParent(InventoryItemType type)
    {
        // Head-worn types follow the head bone; all others hang under this transform.
        if (type is InventoryItemType.Hair or InventoryItemType.Hat or InventoryItemType.Mask or InventoryItemType.Piercing or InventoryItemType.FacialFeature or InventoryItemType.Beard or
            InventoryItemType.Glasses or InventoryItemType.Headphones)
            return headParent;

        return transform;
    }
    
    /// <summary>
    /// Material-only types: their items supply materials or textures, never a GameObject.
    /// </summary>
    private bool IsMatPart(InventoryItemType type)
    {
        return (type == InventoryItemType.Skin) || (type == InventoryItemType.Eyes) || (type == InventoryItemType.Mouth) || (type == InventoryItemType.FacialFeature) ||
               (type == InventoryItemType.TattooHead) || (type == InventoryItemType.TattooTorso) || (type == InventoryItemType.TattooLegs);
    }

    private void ProcessSkinnedMesh(SkinnedMeshRenderer rend)
    {
        // The renderer is disabled while its bone array is swapped and enabled again afterwards.
        rend.enabled = false;

        // Each bone is replaced by the player's first bone of the same name; a bone with no match
        // becomes null, and so does the root bone.
        rend.rootBone = allOriginalBones.Find(t => t.name == rend.rootBone.name);
        List<Transform> allBones = new List<Transform>();
        foreach (Transform t in rend.bones)
        {
            var matchingBone = allOriginalBones.Find(originalBone => originalBone.name == t.name);
            allBones.Add(matchingBone);
        }
        rend.bones = allBones.ToArray();
 
        rend.enabled = true;
        
        // The part's own skeleton under the renderer's parent is no longer referenced by the
        // renderer and is removed immediately, not at frame end.
        var Bip001 = rend.transform.parent.Find("Bip001");
        if (Bip001 != null)
            DestroyImmediate(Bip001.gameObject);
    }

    private void EnablePartGo(InventoryItemType type, bool active)
    {
        EquippedParts.TryGetValue(type, out BodyPart bodyPart);
        if (bodyPart != null && bodyPart.GameObj != null)
        {
            bodyPart.GameObj.SetActive(active);
        }
    }

    private void EnableHead(bool active)
    {
        // 1 and 0 are written as the whole rendering layer mask, so hiding clears every layer and
        // showing sets only the first.
        uint value = (uint)(active ? 1 : 0);
        if (headSkin) 
            headSkin.renderingLayerMask = value; // Don't use Setactive because Vanish system will need headSkin enabled
        
        if (faceSkin)
        {
            faceSkin.renderingLayerMask = value; // Don't use Setactive because Vanish system will need faceSkin enabled
            faceSkin.gameObject.SetActive(active);
        }
    }

    public void DeleteDisableBodyParts()
    {
        // Hack to remove old BodyPart gameObject
        var disabledBodyParts = EquippedParts.Where(kvp => kvp.Value.GameObj != null && !kvp.Value.GameObj.activeSelf).ToList();
        // Collected into a list first because entries are removed from EquippedParts in the loop.
        // Hair is kept even when hidden, so taking a hat off can show it again.
        foreach (var kvp in disabledBodyParts)
        {
            if (kvp.Key != InventoryItemType.Hair)
            {
                Destroy(kvp.Value.GameObj);
                EquippedParts.Remove(kvp.Key);
            }
        }
    }

    // Texture customize
    private void SetTexItem(Item texItem)
    {
        
        if (texItem != null)
        {
            InventoryItemType type = texItem.itemType;
            // The main texture of the first material of the item's first renderer; with no
            // renderer it is null, which clears that slot.
            var renderer = texItem.GetComponentInChildren<Renderer>();
            Texture texture = renderer != null ? renderer.materials[0].mainTexture : null;

            switch (type)
            {
                case InventoryItemType.FacialFeature:
                    facialFeature = texture;
                    // Head-side textures go on the head renderer's _skin material. Torso and legs
                    // tattoos go on the equipped torso or legs part; with none equipped they are
                    // only remembered until ChangeTorsoSkin or ChangeLegsSkin applies them.
                    ChangeMatTexture(headSkin, facialFeature, skinName, facialTexName);
                    break;
                case InventoryItemType.TattooHead:
                    headTattoo = texture;
                    ChangeMatTexture(headSkin, headTattoo, skinName, tattoTexName);
                    break;
                case InventoryItemType.TattooTorso:
                    torsoTattoo = texture;
                    ChangeMatTexture(GetBodyPart(InventoryItemType.Torso), torsoTattoo, skinName, tattoTexName);
                    break;
                case InventoryItemType.TattooLegs:
                    legsTattoo = texture;
                    ChangeMatTexture(GetBodyPart(InventoryItemType.Legs), legsTattoo, skinName, tattoTexName);
                    break;
            }
        }
    }

    private void ChangeMatTexture(BodyPart part, Texture texture, string matname, string texname)
    {
        if (part != null)
        {
            Renderer rend = part.Rend;
            ChangeMatTexture(rend, texture, matname, texname);
        }
    }

    /// <summary>
    /// Only the first material whose lowercased name contains matname is changed; with no match the
    /// renderer is left as it was.
    /// </summary>
    private void ChangeMatTexture(Renderer rend, Texture texture, string matname, string texname)
    {
        if (rend != null && rend.materials != null && rend.materials.Length > 0)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                if (rend.materials[i].name.ToLower().Contains(matname))
                {
                    rend.materials[i].SetTexture(texname, texture);
                    return;
                }
            }
        }
    }
    
    /// <summary>
    /// Same lookup as ChangeMatTexture; returns null when the renderer is missing or no name
    /// matches.
    /// </summary>
    private Texture GetMatTexture(Renderer rend, string matname, string texname)
    {
        if (rend != null  && rend.materials != null  &&  rend.materials.Length > 0)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                if (rend.materials[i].name.ToLower().Contains(matname))
                {
                    return rend.materials[i].GetTexture(texname);
                }
            }
        }
        return null;
    }

    /* Body part special material customization*/
    private void ApplyEyesItem(Item eyesItem)
    {
        ApplyMatItem(eyesItem, eyesMatName, faceSkin);
    }

    private void ApplyMouthItem(Item mouthItem)
    {
        ApplyMatItem(mouthItem, mouthMatName, faceSkin);
    }

    /// <summary>
    /// The item's first material whose name contains matName replaces every face material
    /// containing that name. A null item or face renderer does nothing.
    /// </summary>
    private void ApplyMatItem(Item matItem, string matName, SkinnedMeshRenderer part)
    {
        if (matItem != null && part != null)
        {
            Renderer rend = matItem.GetComponentInChildren<Renderer>();
            for (int i = 0; i < rend.materials.Length; ++i)
            {
                if (rend.materials[i].name.ToLower().Contains(matName))
                {
                    Material tempMat = rend.materials[i];
                    ChangeMatTone(part, matName, tempMat);
                    return;
                }
            }
        }
            
    }

    // Set the hair color
    private void ApplyHairColorToHat(BodyPart hat, BodyPart hair)
    {
        // The first hair material of the hair part gives its gradient to the hat's hair material.
        // With no such renderer or material, the hat gets back the gradient it had when applied.
        // With no hat nothing happens.
        Renderer rend = hair.Rend;
        if (hat != null && rend != null && rend.materials != null && rend.materials.Length > 0)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                Material mat = rend.materials[i];
                if (mat.name.ToLower().Contains(hairName))
                {
                    ChangeMatTexture(hat.Rend, mat.GetTexture(hairTexName), hairName, hairTexName);
                    return;
                }
            }
        }
        if (hat != null && hatDefGradient != null)
            ChangeMatTexture(hat.Rend, hatDefGradient, hairName, hairTexName);
    }

    public void ApplySkinItem(Item skinItem)
    {
        // Skin Item must an skin renderer in his children
        // Skin item must be a prefab which keep 3 piece skin materials. Each one means an skin of head, torso and legs (It is important the name and the order of material).
        Renderer rend = skinItem.GetComponentInChildren<Renderer>();
        // An item with no renderer leaves the skin unchanged.
        if (rend)
            ApplySkinRend(rend);
    }
    
    public void ApplySkinRend(Renderer rend)
    {
        // The previous tone materials lose their tattoo and facial textures before the fields are
        // replaced below; SetSkinTone then puts the remembered textures onto the new materials.
        if (skinHeadTone)
        {
            // Delete tatooes and facial features
            skinHeadTone.SetTexture(tattoTexName, null);
            skinHeadTone.SetTexture(facialTexName, null);
        }
        if (skinTorsoTone)
            skinTorsoTone.SetTexture(tattoTexName, null);
        if (skinLegsTone)
            skinLegsTone.SetTexture(tattoTexName, null);

        string matName;
        // Each shared material is copied so tone changes never touch the item's shared assets. A
        // copy is classified by the first of head, torso, legs or shoes found in its name; one
        // matching none is still tracked for destruction but not used.
        Material[] mats = new Material[rend.sharedMaterials.Length];
        for (int i = 0; i < mats.Length; ++i)
        {
            mats[i] = new Material(rend.sharedMaterials[i]);
            matName = mats[i].name.ToLower();
            if (matName.Contains(headMatName))
                skinHeadTone = mats[i];
            else if (matName.Contains(torsoMatName))
                skinTorsoTone = mats[i];
            else if (matName.Contains(legsMatName))
                skinLegsTone = mats[i];
            else if (matName.Contains(shoesMatName))
                skinShoesTone = mats[i];

            // Store the new material for destroy it in the future
            _loadedMaterials.Add(mats[i]);
        }
        
        SetSkinTone();
    }

    public void SetSkinTone()
    {
        // Each tone replaces the _skin material on the head and on the equipped torso, dress, legs
        // and shoes; a dress gets the torso tone. A missing tone or part is skipped by
        // ChangeMatTone. Tattoos are set on the tone materials after they are assigned.
        ChangeMatTone(headSkin, skinName, skinHeadTone);
        if (headTattoo)
            skinHeadTone.SetTexture(tattoTexName, headTattoo);
        if (facialFeature)
            skinHeadTone.SetTexture(facialTexName, facialFeature);

        BodyPart part = GetBodyPart(InventoryItemType.Torso);
        if (part != null)
        {
            ChangeMatTone(part.Rend, skinName, skinTorsoTone);
            if (torsoTattoo)
                skinTorsoTone.SetTexture(tattoTexName, torsoTattoo);
        }

        part = GetBodyPart(InventoryItemType.Dress);
        if (part != null)
        {
            ChangeMatTone(part.Rend, skinName, skinTorsoTone);
        }

        part = GetBodyPart(InventoryItemType.Legs);
        if (part != null)
        {
            ChangeMatTone(part.Rend, skinName, skinLegsTone);
            if (legsTattoo)
                skinLegsTone.SetTexture(tattoTexName, legsTattoo);
        }

        part = GetBodyPart(InventoryItemType.Shoes);
        if (part != null)
        {
            ChangeMatTone(part.Rend, skinName, skinShoesTone);
        }
    }

    /// <summary>
    /// Every material whose lowercased name contains matName is replaced by the same matColor
    /// object, so several renderers share one tone; the array is written back only when something
    /// matched.
    /// </summary>
    private void ChangeMatTone(Renderer rend, string matName, Material matColor)
    {
        if (matColor != null && rend != null)
        {
            bool changed = false;
            List<Material> mats = new List<Material>();
            for (int i = 0; i < rend.materials.Length; i++)
            {
                if (rend.materials[i].name.ToLower().Contains(matName)) 
                {
                    mats.Add(matColor);
                    changed = true;
                }
                else
                    mats.Add(rend.materials[i]);
            }
            if (changed)
                rend.materials = mats.ToArray();
        }
    }

    /// <summary>
    /// Sets the visibility of one type and of the types that conflict with it. Types with no
    /// GameObject are skipped by EnablePartGo, so the rules touch only what is worn.
    /// </summary>
    public void ActiveBodyPart(InventoryItemType type, bool active)
    {
        switch (type)
        {
            case InventoryItemType.Hair:
                // Showing hair under a visible hat hides the hat. Under a visible mask that is not
                // special, the mask and hat are hidden and the hair, accessories and head are
                // shown.
                if (active && IsActive(InventoryItemType.Hat))
                {
                    EnablePartGo(InventoryItemType.Hat, false);
                    EnablePartGo(type, true);
                }
                else
                {
                    if (active && IsActive(InventoryItemType.Mask) && !IsSpecialCase(InventoryItemType.Mask))
                    {
                        EnablePartGo(InventoryItemType.Hat, false);
                        EnablePartGo(InventoryItemType.Mask, false);
                        EnablePartGo(InventoryItemType.Piercing, true);
                        EnablePartGo(InventoryItemType.Beard, true);
                        EnablePartGo(InventoryItemType.Glasses, true);
                        EnablePartGo(InventoryItemType.Headphones, true);
                        EnablePartGo(InventoryItemType.Hair, true);
                        EnableHead(true);
                    }
                    else
                        EnablePartGo(type, active);
                }
                break;
            case InventoryItemType.Hat:
                // A hat shown over a visible mask hides the mask and hair and brings back the head
                // and its accessories; otherwise hair is shown exactly when the hat is hidden.
                if (active && IsActive(InventoryItemType.Mask))
                {
                    EnablePartGo(InventoryItemType.Hair, false);
                    EnablePartGo(InventoryItemType.Mask, false);
                    EnablePartGo(InventoryItemType.Piercing, true);
                    EnablePartGo(InventoryItemType.Beard, true);
                    EnablePartGo(InventoryItemType.Glasses, true);
                    EnablePartGo(InventoryItemType.Headphones, true);
                    EnablePartGo(InventoryItemType.Hat, true);
                    EnableHead(true);
                }
                else
                {
                    EnablePartGo(InventoryItemType.Hair, !active);
                    EnablePartGo(type, active);
                }
                break;
            case InventoryItemType.Piercing:
            case InventoryItemType.Beard:
            case InventoryItemType.Glasses:
            case InventoryItemType.Headphones:
                // Showing an accessory over a visible mask removes the mask and restores the head,
                // hair and all accessories. Headphones under a special mask are the exception:
                // they are simply shown and the mask stays.
                if (active && IsActive(InventoryItemType.Mask) && !(type == InventoryItemType.Headphones && IsSpecialCase(InventoryItemType.Mask)))
                {
                    EnablePartGo(InventoryItemType.Mask, false);
                    EnablePartGo(InventoryItemType.Piercing, true);
                    EnablePartGo(InventoryItemType.Beard, true);
                    EnablePartGo(InventoryItemType.Glasses, true);
                    EnablePartGo(InventoryItemType.Headphones, true);
                    EnablePartGo(InventoryItemType.Hair, true);
                    EnableHead(true);
                }
                else
                    EnablePartGo(type, active);
                break;
            case InventoryItemType.Mask:
                // Hat, piercing, beard and glasses take the opposite of the mask. A special mask
                // then brings back headphones and the hat, or hair when there is no hat, and keeps
                // the head visible. Any other mask sets headphones, hat or hair and the head to
                // its opposite.
                EnablePartGo(InventoryItemType.Hat, !active);
                EnablePartGo(InventoryItemType.Piercing, !active);
                EnablePartGo(InventoryItemType.Beard, !active);
                EnablePartGo(InventoryItemType.Glasses, !active);
                if (IsSpecialCase(type))
                {
                    if (HasGameObject(InventoryItemType.Headphones))
                        EnablePartGo(InventoryItemType.Headphones, true);
                    if (HasGameObject(InventoryItemType.Hat))
                        EnablePartGo(InventoryItemType.Hat, true);
                    else
                        EnablePartGo(InventoryItemType.Hair, true);
                    EnableHead(true);
                }
                else
                {
                    if (HasGameObject(InventoryItemType.Headphones))
                        EnablePartGo(InventoryItemType.Headphones, !active);
                    if (HasGameObject(InventoryItemType.Hat))
                        EnablePartGo(InventoryItemType.Hat, !active);
                    else
                        EnablePartGo(InventoryItemType.Hair, !active);
                    EnableHead(!active);
                }
                EnablePartGo(type, active);
                break;
            case InventoryItemType.Dress:
                // Torso and legs take the opposite of the dress; shoes are hidden too only under a
                // special dress, otherwise always shown.
                EnablePartGo(InventoryItemType.Torso, !active);
                EnablePartGo(InventoryItemType.Legs, !active);
                if (IsSpecialCase(type))
                    EnablePartGo(InventoryItemType.Shoes, !active);
                else
                    EnablePartGo(InventoryItemType.Shoes, true);
                EnablePartGo(type, active);
                break;
            case InventoryItemType.Torso:
                // Showing torso or legs while a dress is visible takes the dress off and restores
                // the other half and the shoes.
                if (active && IsActive(InventoryItemType.Dress))
                {
                    EnablePartGo(InventoryItemType.Dress, false);
                    EnablePartGo(InventoryItemType.Legs, true);
                    EnablePartGo(InventoryItemType.Shoes, true);
                }
                EnablePartGo(type, active);
                break;
            case InventoryItemType.Legs:
                if (active && IsActive(InventoryItemType.Dress))
                {
                    EnablePartGo(InventoryItemType.Dress, false);
                    EnablePartGo(InventoryItemType.Torso, true);
                    EnablePartGo(InventoryItemType.Shoes, true);
                }
                EnablePartGo(type, active);
                break;
            case InventoryItemType.Shoes:
                // Shoes conflict only with a special dress.
                if (active && IsActive(InventoryItemType.Dress) && IsSpecialCase(InventoryItemType.Dress))
                {
                    EnablePartGo(InventoryItemType.Dress, false);
                    EnablePartGo(InventoryItemType.Torso, true);
                    EnablePartGo(InventoryItemType.Legs, true);
                }
                EnablePartGo(type, active);
                break;
            default:
                EnablePartGo(type, active);
                break;
        }
    }

    private bool IsActive(InventoryItemType type)
    {
        EquippedParts.TryGetValue(type, out BodyPart bodyPart);
        // activeInHierarchy is used, so a part under an inactive parent counts as hidden.
        return bodyPart != null && bodyPart.GameObj != null && bodyPart.GameObj.activeInHierarchy;
    }

    private bool IsSpecialCase(InventoryItemType type)
    {
        EquippedParts.TryGetValue(type, out BodyPart bodyPart);
        return bodyPart != null && bodyPart.SpecialCase;
    }

    private bool HasGameObject(InventoryItemType type)
    {
        EquippedParts.TryGetValue(type, out BodyPart bodyPart);
        return bodyPart != null && bodyPart.GameObj != null;
    }
}
