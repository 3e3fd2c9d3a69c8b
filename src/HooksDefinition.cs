/*
 * Holds the prefabs to attach at fourteen points of a character (four generic hooks, the head,
 * both hands and seven bones) and hands each one to a HooksManager to spawn at the matching
 * transform. SpawnHooks remembers the manager so that DespawnHooks can later tell that same
 * manager to remove them. After despawning, the reference is cleared, so a second DespawnHooks
 * does nothing.
 */
using UnityEngine;

[System.Serializable]
public class HooksDefinition
{
    /// <summary>
    /// Set by SpawnHooks and cleared by DespawnHooks; SpawnHook sends nothing while it is null.
    /// </summary>
    private HooksManager hooksManager;
    
    [SerializeField] private GameObject prefabHook1;
    [SerializeField] private GameObject prefabHook2;
    [SerializeField] private GameObject prefabHook3;
    [SerializeField] private GameObject prefabHook4;
    [SerializeField] private GameObject prefabHead;
    [SerializeField] private GameObject prefabHandL;
    [SerializeField] private GameObject prefabHandR;
    [SerializeField] private GameObject prefabBonePelvis;
    [SerializeField] private GameObject prefabBoneHead;
    [SerializeField] private GameObject prefabBoneSpine2;
    [SerializeField] private GameObject prefabBoneLHand;
    [SerializeField] private GameObject prefabBoneRHand;
    [SerializeField] private GameObject prefabBoneLFoot;
    [SerializeField] private GameObject prefabBoneRFoot;
    
    public void SpawnHooks(HooksManager hooksManager)
    {
        // A null argument spawns nothing and leaves any earlier cached manager in place.
        if (hooksManager != null)
        {
            this.hooksManager = hooksManager;
            SpawnHook(hooksManager.hook1, this.prefabHook1);
            SpawnHook(hooksManager.hook2, this.prefabHook2);
            SpawnHook(hooksManager.hook3, this.prefabHook3);
            SpawnHook(hooksManager.hook4, this.prefabHook4);
            SpawnHook(hooksManager.head, this.prefabHead);
            SpawnHook(hooksManager.handL, this.prefabHandL);
            SpawnHook(hooksManager.handR, this.prefabHandR);
            
            // Bone prefabs are paired with the manager's bone transforms in the same order as
            // their fields.
            SpawnHook(hooksManager.Pelvis_bone, this.prefabBonePelvis);
            SpawnHook(hooksManager.Head_bone, this.prefabBoneHead);
            SpawnHook(hooksManager.Spine2_bone, this.prefabBoneSpine2);
            SpawnHook(hooksManager.LHand_bone, this.prefabBoneLHand);
            SpawnHook(hooksManager.RHand_bone, this.prefabBoneRHand);
            SpawnHook(hooksManager.LFoot_bone, this.prefabBoneLFoot);
            SpawnHook(hooksManager.RFoot_bone, this.prefabBoneRFoot);
        }
    }
    
    private void SpawnHook(Transform hook, GameObject prefab)
    {
        if (hooksManager != null)
        {
            hooksManager.SpawnHook(hook, prefab);
        }
    }

    public void DespawnHooks()
    {
        if (hooksManager != null)
        {
            hooksManager.DespawnHooks();
            hooksManager = null;
        }
    }

    /// <summary>
    /// True when at least one of the fourteen prefab fields is assigned, for example only
    /// prefabBoneHead; it does not check whether hooks were actually spawned.
    /// </summary>
    public bool HasAnyHook()
    {
        return prefabHook1 != null || prefabHook2 != null || prefabHook3 != null || prefabHook4 != null || prefabHead != null || prefabHandL != null || prefabHandR != null || 
        prefabBonePelvis != null || prefabBoneHead != null || prefabBoneSpine2 != null || prefabBoneLHand != null || prefabBoneRHand != null || prefabBoneLFoot != null || 
        prefabBoneRFoot != null;
    }
}
