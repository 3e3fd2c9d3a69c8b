/*
 * Keeps one AudioListener fixed at the player's head. Awake claims the static instance slot or
 * destroys a second copy's whole GameObject. On initialization (InitImpl) or a level load, it
 * looks up the player through PlayerManager and removes the other AudioListeners in the scene.
 * Each frame, Update copies the player's position plus a head offset, and the player's rotation.
 * It retries the player lookup on any frame where no player transform is held.
 */
using UnityEngine;

public class AudioListenerFollower : NorsatixInitializer
{
    public static AudioListenerFollower instance = null;
    private bool initialized;
    private AudioListener myListener;
    private Transform myTransform;
    private Transform playerTransform;
    /// <summary>
    /// World-space offset added to the player's position; it is not rotated with the player.
    /// </summary>
    private Vector3 playerHeadOffset = new Vector3(0.0f, 1.6f, 0.0f);

    public void Awake()
    {
        if (AudioListenerFollower.instance == null)
            AudioListenerFollower.instance = this;
        else if (AudioListenerFollower.instance != this)
        {
            // The duplicate returns at once, so it never overwrites the cached transform or
            // listener fields.
            UnityEngine.Object.DestroyImmediate(this.gameObject);
            return;
        }
        this.initialized = true;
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
        if (ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.Player != null)
            this.playerTransform = ManagerSingleton<PlayerManager>.get.Player.transform;
    }

    public void CleanOtherListeners()
    {
        foreach (AudioListener audioListener in UnityEngine.Object.FindObjectsOfType<AudioListener>())
        {
            // Passing true also catches listeners on inactive children. Comparing against
            // myListener keeps this object's own listener.
            foreach (AudioListener childListener in audioListener.transform.GetComponentsInChildren<AudioListener>(true))
            {
                if (childListener != this.myListener)
                    UnityEngine.Object.Destroy(childListener);
            }
            if (audioListener != this.myListener)
                UnityEngine.Object.Destroy(audioListener);
        }
    }

    private void Update()
    {
        // Unity's == reports a destroyed Transform as null, so losing the player sends Update back
        // to the lookup.
        if (this.playerTransform == null)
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
