/*
 * Init instantiates, as a child of this object, the prefab of the first entry whose level equals
 * the given one; if no entry matches, nothing is created.
 */
using UnityEngine;
using DB;

public class HouseLevelTriggers_keyboard : MonoBehaviour
{
    [System.Serializable]
    class HouseLevelTrigger
    {
        public HouseLevel level;
        public GameObject prefab;
    }

    [SerializeField]
    HouseLevelTrigger[] levelTriggers;

    public void Init(HouseLevel level)
    {
        for (int i = 0; i < levelTriggers.Length; i++)
        {
            if (levelTriggers[i].level == level)
            {
                Instantiate(levelTriggers[i].prefab, transform);
                break;
            }
        }
    }
}
