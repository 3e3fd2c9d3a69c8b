/*
 * On start, copies the parent's layer onto this object and every descendant, so the whole subtree
 * shares the parent's layer.
 */
using UnityEngine;

public class ApplyParentLayer : MonoBehaviour
{
    private void Start()
    {
        // Skips the walk when there is no parent or when the layers already match.
        if (transform.parent != null && gameObject.layer != transform.parent.gameObject.layer)
        {
            SetLayerRecursively(gameObject, transform.parent.gameObject.layer);
        }
    }

    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
