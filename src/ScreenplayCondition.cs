/*
 * Compares two Screenplay objects by name and fires same or different; missing values are handled
 * before the name is read.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Videos/Screenplays compare")]
public class ScreenplayCondition : SentenceNode {
    public Screenplay screenplayA;
    public Screenplay screenplayB;
    public SentencePort same;
    public SentencePort different;

    protected override void Execute() {
        Screenplay tempA = GetInputValue(nameof(screenplayA), screenplayA);
        Screenplay tempB = GetInputValue(nameof(screenplayB), screenplayB);
        // Two missing screenplays count as the same, while exactly one missing counts as
        // different.
        if (tempA == null && tempB == null) {
            ExecutePort(GetOutputPort(nameof(same)));
        } else if (tempA == null || tempB == null) {
            ExecutePort(GetOutputPort(nameof(different)));
        } else {
            // The match is by asset name, not by reference, so two distinct screenplays with the
            // same name take same.
            if (tempA.name == tempB.name) {
                ExecutePort(GetOutputPort(nameof(same)));
            } else {
                ExecutePort(GetOutputPort(nameof(different)));
            }
        }
    }
}
