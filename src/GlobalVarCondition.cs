/*
 * Evaluates and writes a condition on one named global variable in the data manager's variable
 * table. A condition compares the variable against a target value, optionally inverted by
 * notEqual, and treats a missing variable as holding 0. When dynamic is set, the target is
 * replaced by the current in-game day (floor of the time manager's time) before use.
 * CheckConditionFlag() and ChangeValue() store that refreshed target back into the serialized
 * field, while GetValue only reads it.
 */
using UnityEngine;

[System.Serializable]
public class GlobalVarCondition
{
    /// <summary>
    /// Returns true when no flag is chosen. Example: a variable at 3 with target 3 gives true, or
    /// false with notEqual set; a missing variable matches only a target of 0.
    /// </summary>
    public bool CheckConditionFlag()
    {
        if (this.activeConditionFlag == null || string.IsNullOrEmpty(this.activeConditionFlag.ToString()))
        {
            return true;
        }
        DB.Variable var = ManagerSingleton<DataManager>.Get.db.Variable.GetByID(this.activeConditionFlag.ToString());
        // The dynamic refresh runs before the comparison below, so the target compared is today's
        // day number.
        if (this.dynamic)
        {
            this.SetActiveDynCondition();
        }
        if (var == null)
        {
            if (this.activeConditionFlagValidValue == 0)
            {
                return !this.notEqual;
            }
            return this.notEqual;
        }
        else
        {
            if (var.value == this.activeConditionFlagValidValue)
            {
                return !this.notEqual;
            }
            return this.notEqual;
        }
    }

    /// <summary>
    /// Same comparison against the caller's value; the dynamic target is neither read nor refreshed
    /// here.
    /// </summary>
    public bool CheckConditionFlag(int value)
    {
        if (this.activeConditionFlag == null || string.IsNullOrEmpty(this.activeConditionFlag.ToString()))
        {
            return true;
        }
        DB.Variable var = ManagerSingleton<DataManager>.Get.db.Variable.GetByID(this.activeConditionFlag.ToString());
        if (var == null)
        {
            if (value == 0)
            {
                return !this.notEqual;
            }
            return this.notEqual;
        }
        else
        {
            if (var.value == value)
            {
                return !this.notEqual;
            }
            return this.notEqual;
        }
    }

    /// <summary>
    /// Writes the target into the variable, refreshed to the current day first when dynamic.
    /// </summary>
    public void ChangeValue()
    {
        if (this.dynamic)
        {
            this.SetActiveDynCondition();
        }
        this.ChangeValue(this.activeConditionFlagValidValue);
    }

    public void ChangeValue(int v)
    {
        // No flag chosen means nothing is written.
        if (this.activeConditionFlag == null || string.IsNullOrEmpty(this.activeConditionFlag.ToString()))
        {
            return;
        }
        ManagerSingleton<DataManager>.Get.db.Variable.SetVariable(this.activeConditionFlag.ToString(), v);
    }

    public bool IsValidGlobalVar()
    {
        return !string.IsNullOrEmpty(this.activeConditionFlag.ToString()) && !string.IsNullOrWhiteSpace(this.activeConditionFlag.ToString());
    }

    /// <summary>
    /// Reports the target without storing it: the current day when dynamic with CurrentDay,
    /// otherwise the serialized target.
    /// </summary>
    public int GetValue()
    {
        if (this.dynamic && this.activeConditionFlagValidDynValue == GlobalVarCondition.DynCondition.CurrentDay)
        {
            return Mathf.FloorToInt(ManagerSingleton<TimeManager>.Get.Time.Value);
        }
        return this.activeConditionFlagValidValue;
    }

    private void SetActiveDynCondition()
    {
        if (this.activeConditionFlagValidDynValue == GlobalVarCondition.DynCondition.CurrentDay)
        {
            this.activeConditionFlagValidValue = Mathf.FloorToInt(ManagerSingleton<TimeManager>.Get.Time.Value);
        }
    }
    
    private enum DynCondition
    {
        CurrentDay
    }
    
    /// <summary>
    /// Inverts every comparison result except the no-flag case, which returns true either way.
    /// </summary>
    [SerializeField] private bool notEqual;

    [SerializeField] private GlobalVars activeConditionFlag;

    [SerializeField] private bool dynamic;

    [SerializeField] private int activeConditionFlagValidValue;

    [SerializeField] private GlobalVarCondition.DynCondition activeConditionFlagValidDynValue;
}
