/*
 * Shows either the human or the fox version of an NPC's face when the scene-changed event
 * broadcasts. ChangeFace sets every human object to the opposite state of every fox object, then
 * has the facial animation, if set, find its face animator again.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using MelroTia;
using MelroTia.Manager;
using UnityEngine.Events;

public class StoryNPCDJFoxMask : MonoBehaviour, IGameEventListener
{
    [SerializeField] private GameEvent sceneChangedEvent;
    [SerializeField] private GameObject[] humanObjects;
    [SerializeField] private GameObject[] foxObjects;
    [SerializeField] private SocialRelationLevel relationLevel;
    [SerializeField] private FacialAnimation facialAnimation;
    
    private void OnEnable()
    {
        if (sceneChangedEvent != null)
        {
            sceneChangedEvent.AddListener(this);
        }
    }

    private void OnDisable()
    {
        if (sceneChangedEvent != null)
        {
	        sceneChangedEvent.RemoveListener(this);
        }
    }

    public string GetObjectName()
    {
	    return "StoryNPCDJFoxMask";
    }

    public void OnBroadcast(GameEventData data)
    {
	    // The fox face shows unless the DJFox relation level has reached relationLevel; at or
	    // above it, the human face shows everywhere except the Shop_Disco scene, where the fox
	    // stays.
	    if (ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(YoutuberID.DJFox).relation_level >= relationLevel)
	    {
		    if (ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene == SceneType.Shop_Disco)
		    {
				ChangeFace(true);
				return;
		    }

		    ChangeFace(false);
		    return;
	    }
	    
	    ChangeFace(true);
	    
    }

    public void ChangeFace(bool isFox)
    {
	    foreach (GameObject humanObject in humanObjects)
	    {
		    humanObject.SetActive(!isFox);
	    }

	    foreach (GameObject foxObject in foxObjects)
	    {
		    foxObject.SetActive(isFox);
	    }

	    if (facialAnimation != null)
	    {
			facialAnimation.FindFaceAnimator();
	    }
    }
}
