/*
 * Logs when the object is enabled or disabled. At Start it draws 1000 values from
 * TrendData.GetRandomQuality(2,5) and logs how many times each result from 0 to 5 came up.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableDisableChecker : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.LogError("ENABLED " + name);
    }

    private void OnDisable()
    {
        Debug.LogError("DISABLED " + name);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Six counters, one for each result from 0 to 5, indexed by the drawn value.
        List<int> results = new List<int>(){ 0, 0, 0, 0, 0, 0 };

        int i = 0;
        for (i = 0; i < 1000; ++i)
        {
            var r = DB.TrendData.GetRandomQuality(2,5);

            results[r]++;
        }

        for(i = 0; i < results.Count; ++i)
        {
            Debug.LogError(i + " => " + results[i]);
        }
    }
}
