/*
 * Cycles one advice line on the housing HUD while enabled. It alternates between the current
 * room's worst active penalty and a shuffled queue of positive advices, refilling the queue from
 * the room whenever it runs dry. OnEnable starts the coroutine and OnDisable stops it. Each pass
 * shows the chosen advice key through the locale lookup, hides the box when nothing is found, and
 * waits the game-balance interval.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using MelroTia;

public class UIHousingHudAdviceBox : MonoBehaviour
{
    public TextMeshProUGUI adviceText;
    public GameObject negativeAdviceGO;

    [SerializeField] private GameObject advicesBox;
    private Coroutine advicesCoroutine;
    private List<string> positiveAdvices = new List<string>();
    /// <summary>
    /// Flips on each pass so that a penalty check and a positive advice take turns.
    /// </summary>
    private bool needsPenaltyAdvice = true;
    
    void OnEnable()
    {
        // The queue is cleared before it is refilled, because GetPositiveAdvices appends and
        // re-enabling would otherwise duplicate entries.
        positiveAdvices.Clear();
        GetPositiveAdvices();
        needsPenaltyAdvice = true;
        advicesCoroutine = StartCoroutine(ShowAdvices());
    }

    void OnDisable()
    {
        if (advicesCoroutine != null)
        {
            StopCoroutine(advicesCoroutine);
            advicesCoroutine = null;
        }
    }

    IEnumerator ShowAdvices()
    {
        while (gameObject.activeSelf)
        {
            string advice = string.Empty;

            if (needsPenaltyAdvice)
            {
                negativeAdviceGO.SetActive(true);
                advice = GetWorstNegativeAdvice();
                needsPenaltyAdvice = false;
            }
            

            // Reached when no penalty was found or none was due this pass. A positive advice is
            // taken from the front of the queue, and the next pass is set to check penalties
            // again.
            if (advice == string.Empty)
            {
                negativeAdviceGO.SetActive(false);
                if (positiveAdvices.Count == 0)
                {
                    GetPositiveAdvices();
                }
                if (positiveAdvices.Count > 0)
                {
                    advice = positiveAdvices[0];
                
                    positiveAdvices.RemoveAt(0);
                }
                needsPenaltyAdvice = true;
            }

            // If the queue was still empty after a refill, a penalty is tried in the same pass.
            // Trace: no penalty, then no positive advice, then the flag is true again, so the
            // penalty is tried a second time; if that is also empty, the box is hidden.
            if (advice == string.Empty && needsPenaltyAdvice)
            {
                negativeAdviceGO.SetActive(true);
                advice = GetWorstNegativeAdvice();
                needsPenaltyAdvice = false;
            }

            if (advicesBox != null) advicesBox.SetActive(advice != string.Empty);
            
            adviceText.text = LocaleManager.getLiteral(advice);
            // The interval is read on every pass, so a change in the balance value takes effect on
            // the next wait.
            yield return Yielder.Seconds(ManagerSingleton<DataManager>.get.db.GameBalance.TimeBetweenAdvices.value, "UIHousingHudAdviceBox");
        }
    }

    public void GetPositiveAdvices()
    {
        if (HouseEditor.Instance != null)
        {
            // Appends the room's positive advices and shuffles the whole queue. It does nothing
            // when there is no house editor.
            positiveAdvices.AddRange(ManagerSingleton<DataManager>.get.homeSetupManager.GetSetupRoom(HouseEditor.Instance.currentRoom).GetPositiveAdvices());
            positiveAdvices.Shuffle();
        }
    }

    public string GetWorstNegativeAdvice()
    {
        // The coroutine treats an empty result as meaning there is no penalty to show.
        return ManagerSingleton<DataManager>.get.homeSetupManager.GetSetupRoom(HouseEditor.Instance.currentRoom).GetWorstActivePenalty();
    }
}
