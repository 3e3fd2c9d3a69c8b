/*
 * Plays a logo video, then loads the Splashscreen scene 0.5 seconds after the video has ended or
 * failed and PreparePlatform reports completion. Awake also clears the asset cache and initializes
 * custom player prefs, refreshing the graphics settings when that finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using MelroTia;

public class Splashscreen_logos : MonoBehaviour {

    [SerializeField] VideoPlayer videoPlayer;
    bool hasPlayed;

    public GameSettings settings;

    void Awake() {
        if (Caching.ClearCache((int)Time.realtimeSinceStartup)) {
            Debug.Log("Cache cleared successfully");
        } else {
            Debug.LogError("Cache clearing cannot be done successfully");
        }

        PlayerPrefsCustom.Initialize(() => {
            settings.UpdateGraphics();
        });
    }

    void OnEnable() {
        videoPlayer.errorReceived += OnErrorVideo;
    }

    void OnDisable() {
        videoPlayer.errorReceived -= OnErrorVideo;
    }

    void Start () {
        videoPlayer.Play();
        StartCoroutine(Utils.DelayedFunction(() => {
            PreparePlatform.Get.Init();
        }));
    }

    void Update() {
        // hasPlayed keeps a video that has not yet started from counting as finished, so only a
        // stop after playback has begun calls NextStep.
        if(!hasPlayed) {
            if(videoPlayer.isPlaying) {
                hasPlayed = true;
            }
        } else {
            if (!videoPlayer.isPlaying) {
                NextStep();
            }
		}
    }

    void OnErrorVideo(VideoPlayer source, string message) {
        Debug.LogError((source != null ? source.name : "null") + " :: " + (message != null ? message : "null"));
        NextStep();
    }

    void NextStep() {
        // Hiding the player makes NextStep act only once, even if both an error and the end of
        // playback trigger it, so FinishLogos is not subscribed twice.
        if(videoPlayer.gameObject.activeSelf) {
            videoPlayer.gameObject.SetActive(false);
            if(PreparePlatform.Get.IsCompleted) {
                FinishLogos();
            } else {
                PreparePlatform.Get.OnComplete += FinishLogos;
            }
        }
    }

    void FinishLogos() {
        StartCoroutine(Utils.DelayedFunction(() => {
            SceneManager.LoadScene("Splashscreen");
        }, 0.5f));
    }

}
