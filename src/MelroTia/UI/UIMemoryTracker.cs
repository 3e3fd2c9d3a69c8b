/*
 * Shows memory readings from MemoryTracker in a text field that persists across scenes. Get hands
 * out a single instance: it reuses one found in the scene and destroys any extras, or it
 * instantiates the Resources prefab named after the class. It returns null while quitting or
 * outside play mode. Recording starts in Start, and while IsActiveTracker is set each Update
 * advances the recording and copies MemoryData into the text. HideTracker stops recording and
 * clears the text.
 */
using System;
using UnityEngine;
using TMPro;

namespace MelroTia.UI
{
    public class UIMemoryTracker : MonoBehaviour
    {
        private static UIMemoryTracker _instance;

        [SerializeField] private TextMeshProUGUI m_text;

        private static readonly object _lock = new object();
        private static bool _isQuitting = false;
        public static UIMemoryTracker Get
        {
            get
            {
                if (_isQuitting || !Application.isPlaying)
                {
                    Debug.Log($"{nameof(UIMemoryTracker)} No instance will be returned because the application is quitting");
                    return null;
                }

                lock (_lock)
                {
                    // When several instances are found, only the first is kept; the rest have
                    // their game objects destroyed.
                    if (_instance == null)
                    {
                        UIMemoryTracker[] _instances = FindObjectsOfType<UIMemoryTracker>();
                        if (_instances.Length == 0)
                        {
                            Debug.Log($"{nameof(UIMemoryTracker)} An instance is needed but no existing instances were found, so a new instance will be created");
                            _instance = Instantiate(Resources.Load<UIMemoryTracker>(nameof(UIMemoryTracker)));
                            _instance.name = nameof(UIMemoryTracker);

                        }
                        else
                        {
                            for (int i = 1; i < _instances.Length; i++)
                            {
                                Destroy(_instances[i].gameObject);
                            }

                            _instance = _instances[0]; 
                        }
                    }

                    return _instance;
                }
            }
        }

        public bool IsActiveTracker { get; private set; } = false;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void OnApplicationQuit()
        {
            _isQuitting = true;
        }

        /// <summary>
        /// Clears the static reference only if it points to this object, so destroying a duplicate
        /// leaves the live instance in place.
        /// </summary>
        void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private void Start()
        {
            ShowTracker();
        }

        void Update()
        {
            if (IsActiveTracker)
            {
                MemoryTracker.UpdateRecording();
                // A null MemoryData is shown as an empty string.
                m_text.text = MemoryTracker.MemoryData ?? String.Empty;
            }
        }

        public void ShowTracker()
        {
            Debug.Log($"{nameof(UIMemoryTracker)}.{nameof(ShowTracker)}");
            MemoryTracker.StartRecording();
            IsActiveTracker = true;
            m_text.text = String.Empty;
        }

        public void HideTracker()
        {
            Debug.Log($"{nameof(UIMemoryTracker)}.{nameof(HideTracker)}");
            MemoryTracker.StopRecording();
            IsActiveTracker = false;
            m_text.text = String.Empty;
        }
    }
}
