/*
 * Searches the badge list, from its input or field, for an entry of the chosen badge type. The
 * first match goes to truePort and returns at once. If nothing matches, including an empty list,
 * it goes to falsePort.
 */
using System.Collections.Generic;
using XNode;

[CreateNodeMenu("Condition/Badges/Has Badge")]
public class HasBadgeBoughtCondition : SentenceNode {

	public BadgeType badgeType = BadgeType.Bait;

	public List<DB.CurrentBadges> badges;

	public SentencePort truePort, falsePort;

	protected override void Execute() {

		List<DB.CurrentBadges> getBadges = GetInputValue("badges", badges);

		for(int i =0;i<getBadges.Count;i++) {

			if(getBadges[i].badge_type == badgeType) {

				ExecutePort(GetOutputPort("truePort"));
				return;
			}
		}

		ExecutePort(GetOutputPort("falsePort"));
	}
}
