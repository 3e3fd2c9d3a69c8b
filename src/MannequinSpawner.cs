/*
 * Spawns a mannequin dressed from a store catalogue when the controller's OnInitialized event
 * fires. If the catalogue has no items for the player's sex at the current time, it hides the
 * parent store object instead. Setup replaces any earlier mannequin, picks the female or male
 * prefab, and unsubscribes once the mannequin finishes loading or has no controller. OnDestroy
 * unsubscribes and removes the spawned instance.
 */
using UnityEngine;

public class MannequinSpawner : MonoBehaviour
{
    [SerializeField]
    private StoreCatalogue catalogueSets;
    [SerializeField]
    private AnimationDefinition pose;

    /// <summary>
    /// True from subscribing in Start until the first Setup call; OnDestroy uses it to unsubscribe.
    /// </summary>
    private bool loading;

    private GameObject _instanceMannequin;

    private void Start()
    {
        // Without a catalogue nothing subscribes, and the spawner stays empty.
        if (catalogueSets)
        {
            loading = true;
            NorsatixController.Instance.OnInitialized += Setup;
        }
    }

    private void Setup()
    {
        loading = false;
        // Setup can run again while still subscribed, so the previous mannequin is destroyed
        // first.
        RemoveMannequin();

        var instanceStore = ManagerSingleton<DataManager>.get.storeCatalogues.GetInstance(catalogueSets);

        if (instanceStore != null)
        {
            ESex sex = ManagerSingleton<DataManager>.get.youtuber.sex;

            var items = instanceStore.GetAvailableItems(sex, ManagerSingleton<TimeManager>.get.Time);
            if (items != null && items.Count > 0)
            {
                var prefab = sex == ESex.Female 
                    ? ManagerSingleton<SpawnerManager>.get.manequinFullBodyFemale
                    : ManagerSingleton<SpawnerManager>.get.manequinFullBodyMale;

                // The mannequin is parented to this spawner and placed at its local origin.
                this._instanceMannequin = GameObject.Instantiate(prefab, this.transform);
                this._instanceMannequin.transform.localPosition = Vector3.zero;

                var mannequin = this._instanceMannequin.GetComponent<MannequinController>();
                if (mannequin != null)
                {
                    mannequin.Setup(items, pose.animation, sex, () =>
                    {
                        // Unsubscribing only when the mannequin reports completion keeps Setup
                        // registered until then, so another OnInitialized during loading runs
                        // Setup again.
                        NorsatixController.Instance.OnInitialized -= Setup;
                    });
                }
                else
                {
                    NorsatixController.Instance.OnInitialized -= Setup;
                }
            }
            else
            {
                DesactiveStore();
            }
        }
        else
        {
            DesactiveStore();
        }
    }

    private void DesactiveStore()
    {
        // Deactivating the parent hides the whole store display, not just this spawner.
        if (transform.parent != null)
            transform.parent.gameObject.SetActive(false);

        if (NorsatixController.Instance != null)
            NorsatixController.Instance.OnInitialized -= Setup;
    }

    private void RemoveMannequin()
    {
        if (this._instanceMannequin != null)
        {
            GameObject.Destroy(this._instanceMannequin);
            this._instanceMannequin = null;
        }
    }

    private void OnDestroy()
    {
        if (loading)
        {
            loading = false;
            NorsatixController.Instance.OnInitialized -= Setup;
        }

        if (NorsatixController.Instance != null)
            NorsatixController.Instance.OnInitialized -= Setup;

        RemoveMannequin();
    }
}
