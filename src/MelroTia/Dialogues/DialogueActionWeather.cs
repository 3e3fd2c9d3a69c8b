/*
 * Dialogue graph action node that, when executed, stores a weather value in the current save game,
 * and always reports itself as available.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Game/Weather")]
    public class DialogueActionWeather : DialogueAction
    {
        public Weather weather;

        public override void Execute()
        {
            if (DataManager.get != null)
            {
                // Takes the value from the connected "weather" input port, falling back to the
                // node's own field when nothing is connected.
                Weather newWeather = GetInputValue("weather", weather);
                DataManager.get.saveGame.weather = newWeather;
            }
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
