/*
 * Shows only the target objects that match the player's sex. Awake hides every target in both
 * lists, and InitImpl later reads the youtuber's sex and activates the matching list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Activates targets based on the player's sex.
/// </summary>
public class SexObjectsActivator : NorsatixInitializer
{
    public List<GameObject> MaleTargets = new List<GameObject>();
    public List<GameObject> FemaleTargets = new List<GameObject>();

    /// <summary>
    /// Hiding everything first keeps both sets invisible until the sex is known; null entries are
    /// skipped.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < MaleTargets.Count; i++)
        {
            if (MaleTargets[i] != null)
            {
                MaleTargets[i].SetActive(false);
            }
        }

        for (int i = 0; i < FemaleTargets.Count; i++)
        {
            if (FemaleTargets[i] != null)
            {
                FemaleTargets[i].SetActive(false);
            }
        }
    }

    protected override void InitImpl()
    {
        ActiveTargets(ManagerSingleton<DataManager>.get.youtuber.sex);
    }

    /// <summary>
    /// A value other than Male or Female leaves both lists hidden.
    /// </summary>
    void ActiveTargets(ESex sex)
    {
        for (int i = 0; i < MaleTargets.Count; i++)
        {
            if (MaleTargets[i] != null)
            {
                MaleTargets[i].SetActive(sex == ESex.Male);
            }
        }

        for (int i = 0; i < FemaleTargets.Count; i++)
        {
            if (FemaleTargets[i] != null)
            {
                FemaleTargets[i].SetActive(sex == ESex.Female);
            }
        }
    }
}
