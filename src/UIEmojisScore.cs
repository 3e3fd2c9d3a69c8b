/*
 * Binds a fixed set of UIEmojiScore widgets to the controller's needed emoji states and forwards
 * reaction focus to all of them.
 */
using UnityEngine;

public class UIEmojisScore : MonoBehaviour
{
    public ReactionEvent ReactionEvent { get; set; }

    [SerializeField] private UIEmojiScore[] UIEmojiScores;

    public void Setup(EmojisScoreController scoreController) {
        int needed = scoreController.EmojisNeededState.Length;
        // Widgets beyond the needed count are hidden, and needed states beyond the widget count
        // get no widget.
        for (int i = 0; i < this.UIEmojiScores.Length; ++i) {
            if (i < needed) {
                this.UIEmojiScores[i].Setup(scoreController.EmojisNeededState[i]);
            } else {
                this.UIEmojiScores[i].Unsetup();
            }
        }
    }

    /// <summary>
    /// ReactionEvent must be assigned before this runs, because each widget searches its emoji
    /// list.
    /// </summary>
    public void OnReactionFocus(ReactionState reactionState) {
        for (int i = 0; i < this.UIEmojiScores.Length; ++i) {
            this.UIEmojiScores[i].OnReactionFocus(reactionState, ReactionEvent);
        }
    }
}
