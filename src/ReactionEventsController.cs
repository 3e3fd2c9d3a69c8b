/*
 * Picks a level's reaction events from the unlocked pool for the screenplay, follower count and
 * level: the first slot takes a Start event, the last takes an End event and the others take Mid
 * events. Slots with no suitable event are dropped, so the list can be shorter than nReactEvts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReactionEventsController {
    public List<ReactionEvent> GenReactionEvents(Screenplay screenplay, ScreenplayLevel level) {
        List<ReactionEvent> reactEvts = null;
        int numReactionEvents = level.nReactEvts;
        List<ReactionEvent> reactionEvents = new List<ReactionEvent>();
        int followers = ManagerSingleton<DataManager>.get.utubeChannel.followers;
        reactEvts = ManagerSingleton<DataManager>.get.db.ReactionUnlocked.GetReactionEvents(screenplay, followers, level);
        // Shuffled before picking, so which event of each type is chosen follows the shuffled
        // order.
        reactEvts.Shuffle();
        for(int i = 0; i < numReactionEvents; i++) {
            ReactionType reactionType = GetReactionType(i, numReactionEvents);
            // Passing i - 1 gives slot 1 the first Mid event, slot 2 the second and so on, so Mid
            // slots never repeat an event; Start and End ignore it and take the first match.
            ReactionEvent re = GetReactionEvent(reactEvts, reactionType, i - 1);
            if(ManagerSingleton<DataManager>.get == null || ManagerSingleton<DataManager>.get.DEBUG) {
                Debug.Log("BALANCE reactionEvents = " + re);
            }
            if(re != null) {
                reactionEvents.Add(re);
            }
        }

        // DEBUG
        if(ManagerSingleton<DataManager>.get == null || ManagerSingleton<DataManager>.get.DEBUG) {
            reactionEvents.ForEach((ReactionEvent re) => Debug.Log(re.reactionName.locale));
        }

        // fim do DEBUG

        return reactionEvents;
    }

    /// <summary>
    /// With a single slot, index 0 is tested first, so that slot gets Start and there is no End.
    /// </summary>
    private ReactionType GetReactionType(int index, int numReactionEvents) {
        ReactionType rt = ReactionType.Mid;
        if(index == 0) {
            rt = ReactionType.Start;
        } else if(index == numReactionEvents - 1) {
            rt = ReactionType.End;
        }
        return rt;
    }

    private ReactionEvent GetReactionEvent(List<ReactionEvent> reactions, ReactionType reactionType, int index) {
        if(reactionType == ReactionType.Start || reactionType == ReactionType.End) {
            return reactions.Find(re => re.reactionType == reactionType);
        } else {
            for(int i = 0; i < reactions.Count; i++) {
                if(reactions[i].reactionType == reactionType) {
                    if(index == 0) {
                        return reactions[i];
                    }
                    index--;
                }
            }
        }
        return null;
    }
}
