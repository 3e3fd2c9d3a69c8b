using UnityEngine;

public class DestroyByPlatform : MonoBehaviour
{
    public bool destryForStandalone = false;
    public bool destryForConsole = false;
    public bool destroyForMobile = false;

    private void Awake()
    {
        bool isStandalone = false;
#if UNITY_STANDALONE
        isStandalone = true;
#endif
        if ((destryForStandalone && isStandalone)
            || (destryForConsole && Application.isConsolePlatform)
            || (destroyForMobile && Application.isMobilePlatform))
            Destroy(gameObject);
    }
}
