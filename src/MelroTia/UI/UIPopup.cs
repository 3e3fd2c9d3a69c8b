/*
 * Either keeps a popup across scene loads, or removes it from UIManager's popups when the scene is
 * about to change. Init must run first. It stores the popup type and then either marks the object
 * DontDestroyOnLoad or subscribes to preChangeSceneEvent. On that event, OnBroadcast unsubscribes
 * and asks UIManager to remove the popup. OnDestroy also unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.Manager;

namespace MelroTia.UI
{
    public class UIPopup : MonoBehaviour, IGameEventListener
    {
        [SerializeField] private bool dontDestroyOnLoad = true;

        public bool IsPersistent { get { return dontDestroyOnLoad; } }
        private PopupType popupType;
        

        public void Init(PopupType popupType) {
            this.popupType = popupType;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            } 
            else
            {
                SceneManager.get.preChangeSceneEvent.AddListener(this);
            }
        }

        public string GetObjectName()
        {
            return name;
        }

        private void OnDestroy()
        {
            // Only non-persistent popups subscribed in Init, so only they unsubscribe here.
            if (!dontDestroyOnLoad && SceneManager.get != null)
            {
                SceneManager.get.preChangeSceneEvent.RemoveListener(this);
            }
        }

        public void OnBroadcast(GameEventData data)
        {
            if (SceneManager.get != null && UIManager.get != null &&  UIManager.get.popups != null && data.GetEvent() == SceneManager.get.preChangeSceneEvent && !dontDestroyOnLoad)
            {
                SceneManager.get.preChangeSceneEvent.RemoveListener(this);
                UIManager.get.popups.RemovePopup(popupType);
            }
        }
    }
}
