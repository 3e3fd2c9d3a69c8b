/*
 * Destroys its GameObject when the configured GameEvent broadcasts. It registers with the event in
 * OnEnable and unregisters in OnDisable, so only enabled instances react, and OnBroadcast ignores
 * data that came from any other event.
 */
using UnityEngine;
 
public class DestroyableObject : MonoBehaviour,IGameEventListener
{
    public GameEvent _event;
    public bool CheckMission = false;
    public MissionLogic _mission;
    public int _missionProgress = 0;
    
    private void OnEnable()
    {
        if(_event != null)
        {
            _event.AddListener(this);
        }
    }
    private void OnDisable()
    {
        if (_event != null)
        {
            _event.RemoveListener(this);
        }
    }

    public void OnBroadcast(GameEventData gameEventData)
    {
        GameEvent incomingEvent = gameEventData.GetEvent();

        // Broadcasts from other events that reach this listener leave the object alone.
        if(incomingEvent == _event)
        {
            if (_mission != null)
            {
                MissionEventData missionData = incomingEvent.data as MissionEventData;
                if(missionData != null)
                {
                    Destroy(gameObject);
                    return;
                }
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Falls back to a fixed label when the GameObject is no longer available.
    /// </summary>
    public string GetObjectName()
    {
        if (gameObject != null)
        {
            return gameObject.name;
        }
        return "DestroyableObject";
    }

}
