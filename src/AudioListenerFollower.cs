using UnityEngine;

public class AudioListenerFollower : NorsatixInitializer
{
    public static AudioListenerFollower instance = (AudioListenerFollower) null;
    private bool eventualized;
    private AudioListener myListener;
    private Transform myTransform;
    private Transform playerTransform;
    private Vector3 playerHeadOffset = new Vector3(0.0f, 1.6f, 0.0f);

    public void Awake()
    {
        if ((UnityEngine.Object) AudioListenerFollower.instance == (UnityEngine.Object) null)
            AudioListenerFollower.instance = this;
        else if ((UnityEngine.Object) AudioListenerFollower.instance != (UnityEngine.Object) this)
        {
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object) this.gameObject);
            return;
        }
        this.eventualized = true;
        this.myTransform = this.transform;
        this.myListener = this.GetComponent<AudioListener>();
    }

    public void OnLevelLoaded()
    {
        this.RefreshPlayerInstance();
        this.CleanOtherListeners();
    }

    public AudioListener GetListener() => this.myListener;

    private void RefreshPlayerInstance()
    {
        if ((UnityEngine.Object) ManagerSingleton<PlayerManager>.get != (UnityEngine.Object) null && (UnityEngine.Object) ManagerSingleton<PlayerManager>.get.Player != (UnityEngine.Object) null)
            this.playerTransform = ManagerSingleton<PlayerManager>.get.Player.transform;
    }

    public void CleanOtherListeners()
    {
        foreach (AudioListener audioListener in UnityEngine.Object.FindObjectsOfType<AudioListener>())
        {
            foreach (AudioListener componentsInChild in audioListener.transform.GetComponentsInChildren<AudioListener>(true))
            {
                if ((UnityEngine.Object) componentsInChild != (UnityEngine.Object) this.myListener)
                    UnityEngine.Object.Destroy((UnityEngine.Object) componentsInChild);
            }
            if ((UnityEngine.Object) audioListener != (UnityEngine.Object) this.myListener)
                UnityEngine.Object.Destroy((UnityEngine.Object) audioListener);
        }
    }

    private void Update()
    {
        if ((UnityEngine.Object) this.playerTransform == (UnityEngine.Object) null)
        {
            this.RefreshPlayerInstance();
        }
        else
        {
            this.myTransform.position = this.playerTransform.position + this.playerHeadOffset;
            this.myTransform.rotation = this.playerTransform.rotation;
        }
    }

    protected override void InitImpl() => this.OnLevelLoaded();
}
