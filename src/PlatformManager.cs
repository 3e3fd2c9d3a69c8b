using UnityEngine;

public class PlatformManager : MonoBehaviour{
	    
    public GameObject InitializatorStandalone;
	public GameObject InitializatorXbox;
    public GameObject InitializatorPS4;
    public GameObject InitializatorSwitch;
    public GameObject InitializatorAndroid;
    public GameObject InitializatorIOS;

	// Use this for initialization
	void Start () {

#if UNITY_EDITOR
		DontDestroyOnLoad(Instantiate(InitializatorStandalone));
#else

#if PLATFORM_STANDALONE
        DontDestroyOnLoad(Instantiate(InitializatorStandalone));
#endif

#if PLATFORM_XBOXONE
        DontDestroyOnLoad(Instantiate(InitializatorXbox));
#endif

#if PLATFORM_PS4
        DontDestroyOnLoad(Instantiate(InitializatorPS4));
#endif

#if PLATFORM_SWITCH
        DontDestroyOnLoad(Instantiate(InitializatorSwitch));
#endif

#if PLATFORM_ANDROID
        DontDestroyOnLoad(Instantiate(InitializatorAndroid));
#endif

#if PLATFORM_IOS
        DontDestroyOnLoad(Instantiate(InitializatorIOS));
#endif

#endif

	}
}
