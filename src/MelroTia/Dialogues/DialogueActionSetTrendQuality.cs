/*
 * Dialogue action that applies a TrendQuality object. It first retargets the object to the trend
 * from the "setTrend" input or field, unless that trend is None.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Trends/Set Trend Quality")]
    public class DialogueActionSetTrendQuality : DialogueAction
    {
        public TrendName setTrend;
        public TrendQuality data;

        public override void Execute()
        {
            if (!(data == null))
            {
                TrendName trend = GetInputValue("setTrend", setTrend);
                if (trend != TrendName.None)
                {
                    // This writes to the referenced data object itself, so the new trend stays on
                    // that object after this node runs.
                    data.trend = trend;
                }
                data.ApplyQuality();
            }
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
