/*
 * Inspector-filled data linking each Room value to its wall and floor renderers; it has no
 * behaviour of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomReferences : MonoBehaviour
{
    [Serializable]
    public class RoomDefinition
    {
        public Room room;
        public List<Renderer> walls, floors;
    }

    public List<RoomDefinition> roomDefinitions;
}
