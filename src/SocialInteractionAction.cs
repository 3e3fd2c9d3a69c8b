/*
 * Action node that applies a social interaction to the DB record of the chosen YouTuber, read
 * straight from the field; an unknown ID does nothing.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/NPC/Social Interaction")]
[NodeWidth(350)]
public class SocialInteractionAction : ActionNode
{
    public YoutuberID youtuber;
    public SocialInteraction interaction;

    public override void ExecuteAction()
    {
        DB.Youtuber youtuberData = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuber);
        if (youtuberData != null)
        {
            youtuberData.ApplySocialInteraction(interaction, false);
        }
    }
}
