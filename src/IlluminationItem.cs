/*
 * Fades an item's light between off (0) and on (1). Start reads the stored luminosity from the
 * item's inventory record, or picks 0 or 1 at random when there is no record. SwitchLight
 * cross-fades the emission float over timeToswitchLights seconds in a coroutine. SetLuminosity
 * pushes a value to the cosmetic light's material and enables the glow objects only at exactly 1.
 * When a fade ends, the new state is written back to the inventory record as an integer.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// Change light of item.
/// </summary>
public class IlluminationItem : MonoBehaviour {

    public float timeToswitchLights = 0.2f;

    public Item currentItem;

    public GameObject CosmeticLight;

    public GameObject[] GlowObjects;

    private Inventory itemInventory;

    private float luminosityState;

    private Coroutine lightCoroutine;

    private float luminosityModifierValue;

    // Use this for initialization
    void Start() {
        // Without an Item, Start returns before reading inventory, and SwitchLight later does
        // nothing because currentItem stays null.
        if (currentItem == null) {
            currentItem = GetComponentInParent<Item>();

            if (currentItem == null) {
                Debug.LogError("currentItem cannot be assigned so " + GetType().Name + " will be disabled");
                return;
            }
        }

        itemInventory = DataManager.get.db.Inventory.GetByID(currentItem.idInventory);
        if (itemInventory != null) {
            luminosityState = itemInventory.luminosity;
        } else {
            luminosityState = UnityEngine.Random.Range(0, 2);
        }

        SetLuminosity(luminosityState);
        luminosityModifierValue = luminosityState;
    }

    void SetLuminosity(float luminosity) {
        CosmeticLight.GetComponent<Renderer>().material.SetFloat("On_Off_Emission", luminosity);

        for (int i = 0; i < GlowObjects.Length; i++) {
            GlowObjects[i].SetActive(luminosity == 1);
        }

    }

    public void SwitchLight() {
        if (currentItem == null) {
            return;
        }

        if (lightCoroutine != null) {
            StopCoroutine(lightCoroutine);
        }

        lightCoroutine = StartCoroutine(SwitchLightsCo());
    }

    private IEnumerator SwitchLightsCo() {
        // Direction comes from the state before the toggle: an item that was on (1) fades to 0,
        // otherwise it fades to 1.
        bool turnOn = luminosityState == 1;

        float objective = turnOn ? 0 : 1;

        float start = luminosityState;

        luminosityState = luminosityState == 1 ? 0 : 1;

        float t = 0;

        // Mathf.Lerp clamps its factor, so once t passes timeToswitchLights the value lands
        // exactly on objective and the loop ends. For example, 0.2 s at 60 fps takes about 12
        // frames.
        while (luminosityModifierValue != objective) {
            t += Time.deltaTime;

            float score = Mathf.Lerp(start, objective, t / timeToswitchLights);

            luminosityModifierValue = Mathf.Clamp(score, 0, 1);

            SetLuminosity(luminosityModifierValue);

            yield return MelroTia.Yielder.EndOfFrame;
        }

        for (int i = 0; i < GlowObjects.Length; i++) {
            GlowObjects[i].SetActive(luminosityModifierValue == 1);
        }

        lightCoroutine = null;

        // The inventory record is looked up again when Start found none, so the toggled state can
        // still be stored.
        if (itemInventory == null) {
            itemInventory = DataManager.get.db.Inventory.GetByID(currentItem.idInventory);
        }

        if (itemInventory != null) {
            itemInventory.luminosity = (int)luminosityState;
        }
    }

}
