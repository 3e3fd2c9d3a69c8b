/*
 * A single row of the live-sorted list that places itself vertically by index and can slide to a
 * new index. Row i sits at y = -distance * i, so with distance 2.1 row 3 is at -6.3. SetNewIndex
 * records a start and target and sets moving; Update then interpolates each frame over timeMove
 * seconds, adding a short sideways offset when the row moves up, and snaps with SetIndex at the
 * end. Subclasses fill the visible content through ShowData and ShowDataValue.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICommonLiveSortItem : MonoBehaviour
{
    /// <summary>
    /// Set in Init; the owning list sorts rows by data.value.
    /// </summary>
    public UICommonLifeSortItemData data;
    
    //moving vars
    public float distance = 2.1f;
    public float timeMove = 0.2f;
    /// <summary>
    /// Sideways shift in UI units used only while a row moves to a smaller index.
    /// </summary>
    public float offsetValue = -30;
    /// <summary>
    /// Share of the move spent easing the offset in at the start and out at the end; 0.1 means the
    /// first and last tenth.
    /// </summary>
    public float offsetTransitionTimePercent = 0.1f;

    /// <summary>
    /// -1 means never placed; SetNewIndex then snaps instead of animating.
    /// </summary>
    protected int index=-1;
    int destIndex = -1;
    float wantedPos;
    float currentPos;
    float startPos;
    float startMoveTime;
    float offset;
    public bool moving;

    public void Init(UICommonLifeSortItemData _data, int _index)
    {
        data = _data;
        index = _index;
        ShowData();
        SetIndex(index);
    }

    public virtual void ShowData()
    {
    }

    public virtual void ShowDataValue()
    {

    }

    public virtual void SetIndex(int _index)
    {
        // Also stops any running move, because moving is cleared below.
        index = _index;
        ((RectTransform)transform).anchoredPosition = new Vector2(0, -distance * index);
        currentPos = distance * index;
        moving = false;

        ShowDataValue();
    }

    public void SetNewIndex(int newIndex)
    {
        if (index == newIndex)
            return;

        // A row with no placement yet has no start position to slide from.
        if (index < 0)
        {
            SetIndex(newIndex);
            return;
        }

        // Rows moving to a smaller index get the sideways offset; rows moving down slide straight.
        if (newIndex < index)
            offset = offsetValue;
        else
            offset = 0;

        startPos = index * distance;
        index = newIndex;
        wantedPos = newIndex * distance;
        startMoveTime = Time.time;
        moving = true;

        ShowDataValue();
    }

    private void Update()
    {
        if(moving)
        {
            // With timeMove 0.2, a frame 0.1 s after the start gives 0.5.
            float percentage = Mathf.Clamp01((Time.time - startMoveTime) / timeMove);

            float currentOffset = offset;
            // Mathf.Lerp clamps its t to 0..1. With offsetValue -30 and transition 0.1: at 0.05
            // the offset is -15; at 0.5 the t in the else branch is (0.5-0.9)/0.1 = -4, clamped to
            // 0, so it stays -30; at 0.95 it is 0.5, giving -15 again.
            if (percentage < offsetTransitionTimePercent)
            {
                currentOffset = Mathf.Lerp(0, offset, percentage / offsetTransitionTimePercent);
            }
            else if(percentage >= offsetTransitionTimePercent)
            {
                currentOffset = Mathf.Lerp(offset, 0, (percentage-(1-offsetTransitionTimePercent)) / offsetTransitionTimePercent);
            }

                currentPos = Mathf.Lerp(startPos, wantedPos, percentage);
            RectTransform rect = (RectTransform)transform;
            rect.anchoredPosition = new Vector2(currentOffset, -currentPos);

            // SetIndex snaps to the exact target and refreshes the value text.
            if(percentage >= 1f)
            {
                rect.anchoredPosition = new Vector2(0, -wantedPos);
                moving = false;
                SetIndex(index);
            }
        }
    }
}
