/*
 * Rebinds each listed skinned mesh onto a shared skeleton at startup. Start collects every
 * transform under originalBones. ProcessSkinnedMesh then replaces each renderer's root bone and
 * bone array with the transforms of the same name from that list, and removes a sibling "Bip001"
 * hierarchy. Matching is by name only, so each mesh keeps its own bone order and count.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bones : MonoBehaviour
{
    public SkinnedMeshRenderer[] renderers;
    public Transform originalBones;

    List<Transform> allOriginalBones;

    // Start is called before the first frame update
    void Start()
    {
        // GetComponentsInChildren includes originalBones itself, so the root transform is also a
        // candidate for a name match.
        allOriginalBones = new List<Transform>(originalBones.GetComponentsInChildren<Transform>());
        foreach (var rend in renderers)
        {
            ProcessSkinnedMesh(rend);   
        }
    }

    void ProcessSkinnedMesh(SkinnedMeshRenderer rend)
    {
        rend.enabled = false;

        rend.rootBone = allOriginalBones.Find(t => t.name == rend.rootBone.name);
        var newBones = new List<Transform>();
        foreach (var t in rend.bones)
        {
            var bOrig = allOriginalBones.Find(t2 => t2.name == t.name);

            newBones.Add(bOrig);
        }

        rend.bones = newBones.ToArray();
        rend.enabled = true;

        // The old skeleton is looked up beside the renderer, under its parent, and destroyed at
        // once after the renderer has been moved onto the new bones.
        var bip = rend.transform.parent.Find("Bip001");
        if (bip != null)
        {
            DestroyImmediate(bip.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
