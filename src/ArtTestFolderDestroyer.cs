/*
 * Removes this object on Awake whenever a NorsatixController exists in the scene.
 */
using UnityEngine;

public class ArtTestFolderDestroyer : MonoBehaviour
{
    void Awake()
    {
        if (FindObjectOfType<NorsatixController>() != null)
            Destroy(gameObject);
    }

}
