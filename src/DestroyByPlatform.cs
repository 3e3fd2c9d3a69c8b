using UnityEngine;

public class DestroyByPlatform : MonoBehaviour
{
    public bool destryForStandalone = false;
    public bool destryForConsole = false;
    public bool destroyForMobile = false;

    private void Awake()
    {
        if (destryForStandalone)
            Destroy(gameObject);
    }
}
