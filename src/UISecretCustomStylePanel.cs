/*
 * On enable, hides the style option for the opposite sex of the current youtuber.
 */
using UnityEngine;

public class UISecretCustomStylePanel : MonoBehaviour
{
    public GameObject maleOpt;
    public GameObject femaleOpt;

    private void OnEnable()
    {
        if (ManagerSingleton<DataManager>.instance.youtuber.sex == ESex.Male)
        {
            femaleOpt.SetActive(false);
        }
        else
        {
            maleOpt.SetActive(false);
        }
    }
}
