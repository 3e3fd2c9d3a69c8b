/*
 * Places and colours a marker that shows either the cursor cell square or the focused item's
 * footprint on the house grid. Init stores the grid metrics and caches the renderer transform, so
 * it must run before UpdateMarker. UpdateMarker sets the marker rectangle and the wall field, then
 * SetMarkerScalePos lays the marker flat on the floor or stands it against a wall. Finally the
 * shader colour and the _Inside flag are set.
 */
using UnityEngine;

public class HouseEditorMarker : MonoBehaviour
{
    [SerializeField] Renderer rend;
    [SerializeField] Color objectColor;
    [SerializeField] Color objectColorBadPos;

    private int markerSize;
    private float cellSize;
    private int secondFloorY;
    private float secondFloorOffset;
    private Transform rendTr;

    private RectInt markerRect;
    public void Init(int markerSize, float cellSize, int secondFloorY, float secondFloorOffset)
    {
        this.markerSize = markerSize;
        this.cellSize = cellSize;
        this.secondFloorY = secondFloorY;
        this.secondFloorOffset = secondFloorOffset;

        rend.material.SetColor("_Color", objectColor);
        rendTr = rend.transform;
        markerRect = new RectInt();
    }

    /// <summary>
    /// Update the marker position on the house grid
    /// </summary>
    /// <param name="x">Current X position inside House.housemap</param>
    /// <param name="y">Current Y position inside House.housemap</param>
    public void UpdateMarker(int x, int y, float height, Item focusItem, bool validPos)
    {

        //Update the size of the marker.
        markerRect.x = x;
        markerRect.y = y;
        if (focusItem)
        {
            markerRect.width = focusItem.width;
            markerRect.height = focusItem.height;
            // wall takes the item's rotation only for wall items; -1 selects the floor-lying
            // marker.
            wall = focusItem.isWallItem ? focusItem.Rotation : -1;
        }
        else
        {
            markerRect.width = markerSize;
            markerRect.height = markerSize;
            wall = -1;
        }

        SetMarkerScalePos(height);

        //Update color
        rend.material.SetColor("_Color", validPos ? objectColor : objectColorBadPos);
        // _Inside is 1 whenever an item has focus, and 0 for the bare cursor.
        rend.material.SetFloat("_Inside", focusItem ? 1 : 0);

    }

    int wall;
    void SetMarkerScalePos(float height)
    {
        if (wall == -1)
        {
            // Floor mode: rotate 90 degrees about X to lie flat and scale to the footprint plus
            // 0.2 cell of margin. Example: cellSize 1 and width 2 give a scale of 2.2. Rows at or
            // past secondFloorY are raised by secondFloorOffset.
            transform.rotation = Quaternion.Euler(90f, 0, 0);
            rendTr.localScale = Vector3.one;
            transform.localScale = new Vector3(cellSize * markerRect.width + 0.2f * cellSize, cellSize * markerRect.height + 0.2f * cellSize,
                         0);
            transform.localPosition = new Vector3(markerRect.width / 8f + markerRect.x * cellSize,
                         height + (markerRect.y >= secondFloorY ? secondFloorOffset : 0),
                         markerRect.height / 8f + markerRect.y * cellSize);
            rendTr.localPosition = Vector3.zero;
            rendTr.localRotation = Quaternion.identity;
        }
        else
        {
            float rotation = 0;
            // Rotations 1 and 3 are the side walls, yawed by -15 and +15 degrees; even rotations
            // keep the identity rotation.
            bool notFaceToBack = wall == 1 || wall == 3;
            if (wall == 1)
            {
                rotation = -15;
            }
            else if (wall == 3)
            {
                rotation = 15;
            }
            if (wall % 2 == 0)
            {
                transform.rotation = Quaternion.identity;
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, rotation, 0);
            }
            // The length along the wall uses footprint width for even rotations and height for odd
            // ones; the z scale is 0 in both branches.
            rendTr.localScale = new Vector3(cellSize * (wall % 2 == 0 ? markerRect.width : markerRect.height) + 0.2f * cellSize,
                     2, notFaceToBack ? 0 : 0);

            transform.localScale = Vector3.one;
            transform.localPosition = new Vector3(markerRect.width / 8f + markerRect.x * cellSize,
                         height + (markerRect.y >= secondFloorY ? secondFloorOffset : 0),
                         markerRect.height / 8f + markerRect.y * cellSize + (notFaceToBack ? 0.065f : 0));
            // inv is -1 for rotations 0 and 1 and +1 for 2 and 3, which pushes the renderer to the
            // matching side.
            float inv = wall < 2 ? -1 : 1;
            rendTr.localPosition = !notFaceToBack ? new Vector3(0, 1.245f, inv * 0.245f) : new Vector3(inv * 0.25f, 1.245f, 0);
            // Rotation 0 is treated as 2 for the yaw, so both give 2*90-180 = 0; wall 3 gives
            // 270-180-15 = 75. The changed field is reset on the next UpdateMarker.
            if (wall == 0) wall = 2;
            rendTr.localRotation = Quaternion.Euler(0, wall * 90 - 180 - rotation, 0);
        }
    }
}
