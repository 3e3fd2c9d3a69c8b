using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TestCalendar
{    
    public string name;

    public WalkPointName walkPoint;
    public TimeFrame calendar;
}

public class TestPaths : MonoBehaviour
{
    public List<TestCalendar> tf;

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
