/*
 * Condition that checks whether the calendar event is active at a game date and time taken from
 * the "time" input or field. It follows the false port when the event is inactive or when no
 * calendar is set.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Game/Calendar")]
    public class DialogueConditionCalendar : DialogueConditionSimple
    {
        [SerializeField]
        public CalendarEvent calendar;
        public GameDateTime time;

        public override NodePort Check()
        {
            GameDateTime input = GetInputValue("time", time);
            if (calendar != null)
            {
                if (!calendar._calendarData.IsActiveIn(input))
                {
                    return GetOutputPort(nameof(_false));
                }
                else
                {
                    return GetOutputPort(nameof(_true));
                }
            }
            else
            {
                return GetOutputPort(nameof(_false));
            }
        }
    }
}
