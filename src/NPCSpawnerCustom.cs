/*
 * Sets up the male or female cosmetic rig for a generated NPC. It points that rig's
 * PlayerCustomizer at the matching head anchor and skins, sets the rig's animator culling and
 * loads a random base customization. Once that load reports back, the NPC's own items that fit the
 * sex and a required or optional type are loaded on top. A shared counter fires onComplete after
 * every NPC item has been counted, whether it was loaded or skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCSpawnerCustom : MonoBehaviour
{
    public VisualLogicListener LogicListener;
    public InterestObject InteresetObject;
    public InteractiveMultipleContextualCustom Interactive;
    /// <summary>
    /// Overwritten by TryGetCustomizer on every male or female call, so the serialized value is
    /// only kept for other sexes.
    /// </summary>
    [SerializeField] private PlayerCustomizer _customizer;
    public GameObject quadRenderer;
    
    [SerializeField] private GameObject _cosmeticMale;
    [SerializeField] private Transform _headAnchorMale;
    [SerializeField] private SkinnedMeshRenderer _headSkinMale;
    [SerializeField] private SkinnedMeshRenderer _faceSkinMale;

    [SerializeField] private GameObject _cosmeticFemale;
    [SerializeField] private Transform _headAnchorFemale;
    [SerializeField] private SkinnedMeshRenderer _headSkinFemale;
    [SerializeField] private SkinnedMeshRenderer _faceSkinFemale;
    

    /// <summary>
    /// The out parameter is assigned on every path, including the early error returns.
    /// </summary>
    public void ActivateGeneratedCosmetic(ESex sex, List<ItemID> randomBodyParts,
        List<InventoryItemType> RequiredBodyPartTypes, List<InventoryItemType> OptBodyPartTypes,
        List<ItemID> NPCBodyParts,
        AnimatorCullingMode cullingMode, out GameObject _currentCosmetic, Action onComplete = null)
    {
        if (sex == ESex.Male)
        {
            _currentCosmetic = _cosmeticMale;
            
            if (!TryGetCustomizer(_cosmeticMale, out _customizer))
            {
                Debug.LogError("Male custom cosmetic should have a PlayerCustomizer");
                // Returning here leaves both rigs' active state unchanged, and onComplete is never
                // called.
                return;
            }

            _customizer.headParent = _headAnchorMale;
            _customizer.headSkin = _headSkinMale;
            _customizer.faceSkin = _faceSkinMale;
        }
        else if (sex == ESex.Female)
        {
            _currentCosmetic = _cosmeticFemale;

            if (!TryGetCustomizer(_cosmeticFemale, out _customizer))
            {
                Debug.LogError("Female custom cosmetic should have a PlayerCustomizer");
                return;
            }

            _customizer.headParent = _headAnchorFemale;
            _customizer.headSkin = _headSkinFemale;
            _customizer.faceSkin = _faceSkinFemale;
        }
        else
        {
            // For any other sex no rig is used, both rigs are deactivated below, and the
            // customizer that _customizer already holds is loaded.
            _currentCosmetic = null;
        }

        // SetAnimator ignores a null target, so this is safe to reach from the else branch.
        SetAnimator(_currentCosmetic, cullingMode);
        
        // At most one rig is active after this, and neither is for a sex other than male or
        // female.
        _cosmeticMale.SetActive(sex == ESex.Male);
        _cosmeticFemale.SetActive(sex == ESex.Female);
        
        _customizer.gameObject.SetActive(true);
        _customizer.LoadCustomization(randomBodyParts, true,
            () =>
            {
                // Shared by every closure below. Each NPC item increments it once, either
                // immediately when skipped or in LoadBodyPart's callback. For example, with 3
                // items and 1 skipped, the count reaches 1 at once and 3 after both loads report,
                // and onComplete fires at 3.
                int loadedParts = 0;
                for (int i = 0; i < NPCBodyParts.Count; i++)
                {
                    DB.ItemData dbItem = DB.Inventory.LoadItemData(NPCBodyParts[i]);

                    // Sex code 3 is accepted for either sex; otherwise the item's code must equal
                    // the ESex value.
                    if (dbItem != null && (dbItem.sex == 3 || dbItem.sex == (int) sex))
                    {
                        if (RequiredBodyPartTypes.Contains((InventoryItemType)dbItem.type) ||
                            OptBodyPartTypes.Contains((InventoryItemType)dbItem.type))
                        {
                            _customizer.LoadBodyPart(NPCBodyParts[i], -1, item => { if (++loadedParts >= NPCBodyParts.Count) onComplete?.Invoke(); });
                        }
                        else
                        {
                            if (++loadedParts >= NPCBodyParts.Count) onComplete?.Invoke();

                        }
                    }
                    else
                    {
                        if (++loadedParts >= NPCBodyParts.Count) onComplete?.Invoke();
                    }
                }

                // With an empty list the loop never increments, so this is the only place
                // onComplete fires.
                if (NPCBodyParts.Count <= 0) onComplete?.Invoke();
            });
    }

    /// <summary>
    /// Only an Animator on the target object itself is changed, not one on a child.
    /// </summary>
    private static void SetAnimator(GameObject target, AnimatorCullingMode cullingMode)
    {
        if (target != null && target.TryGetComponent(out Animator animator)) 
        {
            animator.cullingMode = cullingMode;
        }
    }

    private static bool TryGetCustomizer(GameObject target, out PlayerCustomizer customizer) 
    {
        if (target == null)
        {
            customizer = null;
            return false;
        }
        
        // The assignment's value goes through UnityEngine.Object's bool conversion, so the method
        // returns true only when a component was found in the target or its children.
        return customizer = target.GetComponentInChildren<PlayerCustomizer>();
    }
}
