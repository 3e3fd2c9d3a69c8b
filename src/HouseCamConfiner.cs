/*
 * Resizes a box collider to one of two serialized floor areas, applying an area only when the
 * floor actually changes.
 */
using System;
using UnityEngine;

public class HouseCamConfiner : MonoBehaviour
{
    [SerializeField] private ColliderArea firstFloor;
    [SerializeField] private ColliderArea secondFloor;
    
    [SerializeField] private BoxCollider boxCollider;

    private bool isInSecondFloor;
    private void Awake()
    {
        // Starting from true makes the following ChangeFloor(false) differ from the stored flag,
        // so the first-floor area is applied at startup.
        isInSecondFloor = true;
        ChangeFloor(false);
    }

    public void ChangeFloor(bool second)
    {
        if (isInSecondFloor != second)
        {
            ColliderArea area = second ? secondFloor : firstFloor;
            
            boxCollider.center = area.centre;
            boxCollider.size = area.size;
            
            isInSecondFloor = second;
        }
    }
    
    [Serializable]
    private struct ColliderArea
    {
        public Vector3 centre;
        public Vector3 size;
    }
}
