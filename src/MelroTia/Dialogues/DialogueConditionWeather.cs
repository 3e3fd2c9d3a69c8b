/*
 * A yes/no condition that passes when the saved weather equals the serialized weather value.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Weather")]
    [NodeWidth(300)]
    public class DialogueConditionWeather : DialogueConditionSimple
    {
        /// <summary>
        /// This is the default for new nodes. The field is read directly, not through an input
        /// port.
        /// </summary>
        public Weather weather = Weather.SunnyInPhiladelphia;
        
        public override NodePort Check()
        {

            if (ManagerSingleton<DataManager>.get.saveGame.weather == weather)
            {
                return GetOutputPort("_true");
            }

            return this.GetOutputPort("_false");
        }
    }
}
