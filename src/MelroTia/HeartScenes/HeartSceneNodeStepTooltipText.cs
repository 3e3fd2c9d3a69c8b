/*
 * A step that shows a localized tooltip in the world at a linked position for the text's reading
 * time, then continues.
 */
using UnityEngine;
using XNode;
using System;
using MelroTia.UI;
using System.Collections;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Step Tooltip Text")]
    [Node.NodeWidth(300)]
    [Node.NodeTint("#0066ff")]
    public class HeartSceneNodeStepTooltipText : HeartSceneNodeStep
    {
        public LocaleKey message;

        [Input(ShowBackingValue.Never, ConnectionType.Override, backingValue = ShowBackingValue.Never)]
        public HeartSceneNodePosition tooltipPosition;

        protected override void ShowCustomStep(Action _onComplete)
        {
            (graph as HeartSceneGraph).ShowLog("StepDialogue");
            // An empty key skips the tooltip and continues at once.
            if (!string.IsNullOrEmpty(message.key))
            {
                (graph as HeartSceneGraph).ShowLog("Char ShowText (" + name + ", " + message.key + ")");
                sceneController.StartCoroutine(cShowMessage(_onComplete));
            }
            else
            {
                _onComplete?.Invoke();
            }
        }

        private IEnumerator cShowMessage(Action _onComplete)
        {
            // The display time is the text's reading time plus 0.3 s. For example, a reading time
            // of 2 gives 2.3 s on screen after a first 0.3 s pause, so 2.6 s of real time pass
            // before the step continues.
            float waitTime = ManagerSingleton<UIManager>.instance.WorldTooltips.GetTextTime(message.locale) + 0.3f;
            yield return Yielder.RealSeconds(0.3f, "HeartSceneNodeStepTooltipText");
            // The position is read only after the first pause, from the connected input, falling
            // back to the serialized field.
            tooltipPosition = GetInputValue(nameof(tooltipPosition), tooltipPosition);

            // Tooltips are requested with the scene controller's instance id as the key.
            UIWorldTooltipsText tooltipsText = ManagerSingleton<UIManager>.instance.WorldTooltips.GetWorldText(sceneController.GetInstanceID(), tooltipPosition.charPosition);
            tooltipsText.SetTooltipText(YoutuberID.None, null, message.key);
            yield return Yielder.RealSeconds(waitTime, "HeartSceneNodeStepTooltipText");
            tooltipsText.Hide();
            _onComplete?.Invoke();
        }
    }
}
