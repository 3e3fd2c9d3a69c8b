/*
 * Swaps visibility between two optional objects on each toggle. Start sets the flag to false and
 * then toggles, so the first object starts shown, the alternative starts hidden, and the flag ends
 * true.
 */
using UnityEngine;
using MelroTia;

public class ToggleMeshItem : MonoBehaviour {

    [SerializeField] GameObject ActiveGameObject;

    [SerializeField] GameObject AlternativeGameObject;

    bool firstmeshActive = true;

    void Start() {
        firstmeshActive = false;

        ToggleGameObjects();
    }

    public void ToggleGameObjects() {
        if (ActiveGameObject != null) {
            ActiveGameObject.SetActive(!firstmeshActive);
        }

        if (AlternativeGameObject != null) {
            AlternativeGameObject.SetActive(firstmeshActive);
        }
        firstmeshActive = !firstmeshActive;
    }
}
