/*
 * Groups three parameter bars. Setup binds only the script score, while Unsetup releases all
 * three; UIParameterScore skips those that were never bound.
 */
using UnityEngine;

public class UIParametersScore : MonoBehaviour
{
    [SerializeField] private UIParameterScore UIRarityScore;
    [SerializeField] private UIParameterScore UIScriptScore;
    [SerializeField] private UIParameterScore UITimingScore;

    public void Setup(ParametersScoreController controller) {
        this.UIScriptScore.Setup(controller.ScriptScore);
    }

    public void Unsetup() {
        this.UIRarityScore.Unsetup();
        this.UIScriptScore.Unsetup();
        this.UITimingScore.Unsetup();
    }

}
