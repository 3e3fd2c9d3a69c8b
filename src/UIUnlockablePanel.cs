/*
 * Shows one of four states: owned, available, locked or streaming-locked. Each state toggles the
 * optional child panels, tints the icon and updates the connecting line, and any unassigned
 * reference is skipped. Every state setter also activates the object, undoing UnsetupState.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnlockablePanel : MonoBehaviour
{
    #region SERIALIZED_FIELDS

    [SerializeField] GameObject lockedPanel = null;
    [SerializeField] GameObject availablePanel = null;
    [SerializeField] GameObject ownedPanel = null;
    [SerializeField] GameObject streamingLockedPanel = null;
    [SerializeField] Image icon = null;
    [SerializeField] protected Color lockedColor;
    [SerializeField] protected Color availableColor;
    [SerializeField] protected Color ownedColor;
    [SerializeField] UISkillsLine line = null;
    /// <summary>
    /// Makes an available-but-unaffordable item still show the available panel instead of the
    /// locked one.
    /// </summary>
    [SerializeField] bool isPanelInfo = false;

    #endregion
    #region PROPERTIES

    public Image Icon => icon;

    #endregion
    #region METHODS

    /// <summary>
    /// Priority is unlocked, then available, then streamingLocked, then locked. For example,
    /// unlocked and available both true gives owned, and streamingLocked counts only when both are
    /// false.
    /// </summary>
    public void SetUnlockState(bool unlocked, bool available, bool hasPoints, bool streamingLocked = false)
    {
        if (unlocked)
            SetOwned();
        else if (available)
            SetAvailable(hasPoints);
        else if (streamingLocked)
            SetLockedByStreaming();
        else
            SetLoked();


    }

    private void SetOwned()
    {
        if (line != null)
            line.SetOwned();
        gameObject.SetActive(true);

        if (icon != null)
            icon.color = ownedColor;

        if (lockedPanel)
            lockedPanel.SetActive(false);

        if (availablePanel)
            availablePanel.SetActive(false);

        if (ownedPanel)
            ownedPanel?.SetActive(true);
        
        if (streamingLockedPanel)
            streamingLockedPanel.SetActive(false);
    }

    /// <summary>
    /// The icon takes the available colour even when there are no points. Only the line and panels
    /// reflect affordability.
    /// </summary>
    private void SetAvailable(bool hasPoints)
    {
        gameObject.SetActive(true);

        if (icon != null)
            icon.color = availableColor;

        if (hasPoints)
        {

            if (line != null)
                line.SetAvailable();

            if (lockedPanel)
                lockedPanel.SetActive(false);

            if (availablePanel)
                availablePanel.SetActive(true);

            if (ownedPanel)
                ownedPanel.SetActive(false);
            
            if (streamingLockedPanel)
                streamingLockedPanel.SetActive(false);
        }
        else
        {
            // Without points, the line reads as locked, and unless this is an info panel, the
            // locked panel is shown.
            if (line != null)
                line.SetLocked();

            if (isPanelInfo)
            {
                if (lockedPanel)
                    lockedPanel.SetActive(false);

                if (availablePanel)
                    availablePanel.SetActive(true);

                if (ownedPanel)
                    ownedPanel.SetActive(false);
                
                if (streamingLockedPanel)
                    streamingLockedPanel.SetActive(false);
            }
            else
            {
                if (lockedPanel)
                    lockedPanel.SetActive(true);

                if (availablePanel)
                    availablePanel.SetActive(false);

                if (ownedPanel)
                    ownedPanel.SetActive(false);
                
                if (streamingLockedPanel)
                    streamingLockedPanel.SetActive(false);
            }
        }
    }

    private void SetLoked()
    {
        if (line != null)
            line.SetLocked();

        gameObject.SetActive(true);

        if (icon != null)
            icon.color = lockedColor;

        if (lockedPanel)
            lockedPanel.SetActive(true);

        if (availablePanel)
            availablePanel?.SetActive(false);

        if (ownedPanel)
            ownedPanel?.SetActive(false);
        if (streamingLockedPanel)
            streamingLockedPanel.SetActive(false);
    }
    
    /// <summary>
    /// Same icon and line as locked, but only the streaming-locked panel is visible.
    /// </summary>
    private void SetLockedByStreaming()
    {
        if (line != null)
            line.SetLocked();

        gameObject.SetActive(true);

        if (icon != null)
            icon.color = lockedColor;

        if (lockedPanel)
            lockedPanel.SetActive(false);

        if (availablePanel)
            availablePanel.SetActive(false);

        if (ownedPanel)
            ownedPanel?.SetActive(false);
        if (streamingLockedPanel)
            streamingLockedPanel.SetActive(true);
    }

    /// <summary>
    /// Hides the whole object; any later SetUnlockState call shows it again.
    /// </summary>
    public void UnsetupState()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
