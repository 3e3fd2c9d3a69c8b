using UnityEngine;

public class GameEventTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var a = ScriptableObject.CreateInstance<TimeEvent>();
        var b = ScriptableObject.CreateInstance<TimeEvent>();

        a.name = "Jaimito";
        b.name = "Jaimito";

        Debug.Log(a.name + " " + b.name);

        Debug.Log(a == b);
        Debug.Log(a.Equals(a));
    }
}
