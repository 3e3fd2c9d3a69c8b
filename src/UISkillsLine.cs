/*
 * Toggles two child objects to show a line in one of three states: locked hides both, available
 * shows only the available one, and owned shows only the owned one.
 */
using UnityEngine;

public class UISkillsLine : MonoBehaviour
{
    [SerializeField]
    private GameObject availableGo;
    [SerializeField]
    private GameObject ownedGO;

    public void SetLocked()
    {
        availableGo.SetActive(false);
        ownedGO.SetActive(false);
    }

    public void SetAvailable()
    {
        availableGo.SetActive(true);
        ownedGO.SetActive(false);
    }

    public void SetOwned()
    {
        availableGo.SetActive(false);
        ownedGO.SetActive(true);
    }
}
