/*
 * Shows one reaction effect background at a time as a child of this object and clears it when the
 * hide event is broadcast. Each Show method destroys the current background before instantiating
 * entry 0, 1 or 2 of BackgroundFXs.
 */
using UnityEngine;

public class ReactVideoBackgroundSpawner : MonoBehaviour, IGameEventListener
{

    public GenericEvent HideBackgroundsEvent;

    /// <summary>
    /// Expected order is bad, good, super; with fewer than three entries the matching Show method
    /// throws.
    /// </summary>
    public GameObject[] BackgroundFXs;

    GameObject currentBackground;

    private void OnEnable()
    {
        HideBackgroundsEvent.AddListener(this);
    }

    private void OnDisable()
    {
        HideBackgroundsEvent.RemoveListener(this);
    }

    public void ShowBadFXBackground()
    {

        RemoveBackgrounds();

        currentBackground = Instantiate(BackgroundFXs[0], this.gameObject.transform);

    }

    public void ShowGoodFXBackground()
    {

        RemoveBackgrounds();

        currentBackground = Instantiate(BackgroundFXs[1], this.gameObject.transform);

    }

    public void ShowSuperFXBackground()
    {

        RemoveBackgrounds();

        currentBackground = Instantiate(BackgroundFXs[2], this.gameObject.transform);

    }


    private void RemoveBackgrounds()
    {

        if (currentBackground != null)
        {
            // Destroyed immediately, so the old background is gone before the new one is created.
            DestroyImmediate(currentBackground);
        }
    }



    public string GetObjectName()
    {
        return this.name;
    }


    public void OnBroadcast(GameEventData data)
    {
        if (data.GetEvent() == HideBackgroundsEvent)
        {
            RemoveBackgrounds();
        }
    }




}
