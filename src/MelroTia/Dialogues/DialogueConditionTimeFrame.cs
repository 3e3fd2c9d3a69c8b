/*
 * A yes/no condition that passes when the current game time falls inside any listed time frame.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Game/Time")]
    [NodeWidth(500)]
    public class DialogueConditionTimeFrame : DialogueConditionSimple
    {
        [SerializeField] private TimeFrame[] _timeFrames;

        public override NodePort Check()
        {
            // A missing or empty list places no limit, so the check passes.
            if (_timeFrames == null || _timeFrames.Length == 0)
            {
                return GetOutputPort("_true");
            }

            GameDateTime time = ManagerSingleton<TimeManager>.get.Time;
            // The first active frame returns true, so the order of frames does not change the
            // result.
            foreach (var timeframe in _timeFrames)
            {
                if (timeframe.IsActiveIn(time))
                {
                    return GetOutputPort("_true");
                }
            }

            return GetOutputPort("_false");
        }
    }
}
