/*
 * Mission graph asset that tracks a counter against a "goal" local variable, supplies localized
 * title and description text, and completes or fails through the MissionManager. It does not
 * complete once its deadline has passed. SetProgress turns the counter into a fraction and reaches
 * Complete when the fraction is 1 or more. A database MissionState, if attached, is kept in step
 * with the counter.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;
[System.Serializable]
[CreateAssetMenu(menuName = ("Logic/Mission"))]
public class MissionLogic : VisualLogic
{
    [SerializeField]
    LocaleKey localeGoal;
    [SerializeField]
    LocaleKey localeDescription;
    [SerializeField]
    public MissionType missionType;
    [SerializeField]
    public bool canDecrease;
    public EMapSpot worldMapSpot;
    [SerializeField]
    public ItemID[] ItemsReward;
    public bool completed;
    /// <summary>
    /// Fraction of the goal reached, from value divided by goal; it can exceed 1 once value passes
    /// goal.
    /// </summary>
    public float progress = 0;
    [SerializeField]
    bool _completeAtEndProgress = true;

    [SerializeField]
    public float CompletionTime = -1;

    [HideInInspector]
    public int value = 0;

    [System.NonSerialized]
    public DB.MissionState missionState;


    /// <summary>
    /// Subclasses override these to supply text parameters; null leaves the key's current
    /// parameters unchanged.
    /// </summary>
    protected virtual List<string> GetParametersTitle()
    {
        return null;
    }

    protected virtual List<string> GetParametersDescription()
    {
        return null;
    }

    public string GetTitle(){
        List<string> parameters = GetParametersTitle();
        if (parameters != null)
        {
            localeGoal.parameters = parameters;
        }
        return localeGoal.locale;
    }

    public string GetDescription()
    {
        List<string> parameters = GetParametersDescription();
        if(parameters != null){
            localeDescription.parameters = parameters;
        }
        return localeDescription.locale;
    }

    void AddMision()
    {
        if (ManagerSingleton<MissionManager>.get != null)
            ManagerSingleton<MissionManager>.get.AddMission(this);
    }

    public override void InitLogic()
    {
        // Ensures every mission has a goal, defaulting to 1, so GetGoal finds the key once local
        // variables are set up from the defaults.
        if(!defaultLocalVariables.ContainsKey("goal")){
            defaultLocalVariables.Add("goal", 1);
        }
    }

    public int GetGoal(){
        return (int)localVariables["goal"];
    }

    public int GetProgressValue()
    {
        return value;
    }

    public float GetProgressPercent(){
        return progress;
    }

    public void SetGoal(int goal) {
        localVariables["goal"] = goal;
    }


    public override void StartLogic(bool isNew = false)
    {
        // A restored mission that had already reached its goal completes again immediately,
        // subject to the same deadline checks; a new one starts from zero.
        completed = false;
        
        if (isNew)
        {
            progress = 0;
            value = 0;
        }
        else
        {
            if(progress >= 1f && _completeAtEndProgress)
            {
                Complete();
            }
        }
    }

    public void IncrementProgress()
    {
        SetProgress(value + 1);
    }

    public void SetProgress(int _value)
    {
        if(DEBUG) Debug.LogError(name + " PROGRESS " + _value);
        // Without canDecrease, equal or smaller values are dropped. For example, with value 3,
        // SetProgress(3) or SetProgress(2) returns here without updating or broadcasting.
        if(!canDecrease && _value <= value)
        {
            return;
        }
        value = _value;
        int goal = GetGoal();
        // A goal of zero or less gives 0 progress, so such a mission never completes through
        // progress. With goal 4, value 3 gives 0.75 and value 4 gives 1.0.
        if (goal > 0)
        {
            progress = (value+0f) / (goal+0f);
        }
        else
        {
            progress = 0f;
        }

        if(DEBUG) Debug.LogError(name + " PROGRESS % " + progress);


        // Copies value, progress and the current time into the attached database state so they
        // persist.
        if (missionState != null)
        {
            missionState.value = value;
            missionState.progress = progress;
            missionState.date_last_update = ManagerSingleton<TimeManager>.get.Time.Value;
        }

        // Completion runs before the update broadcast, so listeners receive the mission already
        // marked completed.
        if (progress >= 1f && _completeAtEndProgress)
        {
            Complete();
        }

        if (ManagerSingleton<MissionManager>.get != null && ManagerSingleton<MissionManager>.get.updatedMissionEvent)
            ManagerSingleton<MissionManager>.get.updatedMissionEvent.Broadcast(new MissionEventData { mission = this });
    }

    public virtual void Complete()
    {
        // The incomplete database record for this mission's name holds the deadline. If that
        // deadline is set and has passed, the mission is left as it is.
        DB.MissionState _missionState = ManagerSingleton<DataManager>.get.db.MissionState.GetData(o => o.mission_name.CompareTo(name) == 0 && !o.complete);
        if (_missionState != null && _missionState.date_expiry > 0 && _missionState.date_expiry < ManagerSingleton<TimeManager>.get.Time.Value)
        {
            return;
        }

        // Without a database record, the asset's CompletionTime is the deadline instead.
        if(_missionState == null && CompletionTime > 0 && CompletionTime < ManagerSingleton<TimeManager>.get.Time.Value)
        {
            return;
        }

        if(DEBUG) Debug.LogError(name + " COMPLETED");
        progress = 1f;
        completed = true;
        // Progress is forced to exactly 1 before the manager is told the mission succeeded.
        ManagerSingleton<MissionManager>.get.FinishMission(this,true);
    }

    public virtual void CompleteMissionWithoutSuccess()
    {
        // Uses the same deadline checks as Complete, so a mission past its deadline is not closed
        // here either.
        DB.MissionState _missionState = ManagerSingleton<DataManager>.get.db.MissionState.GetData(o => o.mission_name.CompareTo(name) == 0 && !o.complete);
        if (_missionState != null && _missionState.date_expiry > 0 && _missionState.date_expiry < ManagerSingleton<TimeManager>.get.Time.Value)
        {
            return;
        }

        if (_missionState == null && CompletionTime > 0 && CompletionTime < ManagerSingleton<TimeManager>.get.Time.Value)
        {
            return;
        }

        ManagerSingleton<MissionManager>.get.FinishMission(this,false);
    }


}
