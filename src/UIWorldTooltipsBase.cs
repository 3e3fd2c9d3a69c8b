/*
 * Each Update copies the target's position plus offset into the UIWorldPosition pivot, and hides
 * this object once the target's GameObject is inactive. SetTooltip, ChangePivot and
 * SetTooltipOffset all reposition at once instead of waiting a frame.
 */
using UnityEngine;

public abstract class UIWorldTooltipsBase : MonoBehaviour
{
    [SerializeField]
    private UIWorldPosition position;
    public UIWorldPosition Position { get { return position; } }
    [SerializeField]
    protected Vector3 offset;

    protected GameObject referenceGO;
    protected Transform referenceTransform;

    public void SetTooltip(GameObject reference)
    {
        referenceGO = reference;
        referenceTransform = reference != null ? reference.transform : null;
        UpdatePosition();
    }

    /// <summary>
    /// While a reference object is set, the next Update overwrites this pivot.
    /// </summary>
    public void ChangePivot(Vector3 point)
    {
        position.PivotWorldPoint = point;
        UpdatePosition();
    }

    public void SetTooltipOffset(Vector3 offset_) {
        offset = offset_;
        UpdatePosition();
    }

    public virtual void Hide()
    {
        // Cancels pending delayed hides and fill animations that subclasses started.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    protected virtual void Update()
    {
        UpdatePosition();
    }

    protected virtual void OnDisable()
    {

    }

    private void UpdatePosition()
    {
        if (referenceGO != null)
        {
            position.PivotWorldPoint = referenceTransform.position + offset;
            if (!referenceGO.activeSelf)
                Hide();
        }
    }
}
