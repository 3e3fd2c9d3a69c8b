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
                TrendName inputValue = GetInputValue("setTrend", setTrend);
                if (inputValue != 0)
                {
                    data.trend = inputValue;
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
