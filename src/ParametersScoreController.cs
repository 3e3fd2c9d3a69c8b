/*
 * Turns a reaction's emojis and an event's emoji list into one base score and feeds it to a
 * VODParameterScore built from the level's goals. Each event emoji is matched against the
 * reaction's emojis first; wildcards then fill event slots left unmatched.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParametersScoreController {
    public VODParameterScore ScriptScore { get; private set; }

    /// <summary>
    /// Static buffers shared by all instances and replaced by each constructor, so the static
    /// GetBaseScore needs an instance to have been created first.
    /// </summary>
    private static List<EmojiAmount> emojisToCount;
    private static List<EmojiAmount> wildCards;

    public ParametersScoreController(ScreenplayLevel level) {
        emojisToCount = new List<EmojiAmount>();
        ScriptScore = new VODParameterScore(level);
        wildCards = new List<EmojiAmount>();
    }

    /// <summary>
    /// Returns the unclamped base score together with the emojis matched directly, while
    /// ScriptScore receives the same score and clamps it.
    /// </summary>
    public (int, List<Emoji>) AddScore(ReactionState reactionState, List<EmojiAmountOp> reactionEventEmojies) {
        (int baseScr, List<Emoji> emosUsed) = GetScoreScript(reactionState, reactionEventEmojies);
        ScriptScore.AddScore(baseScr);
        return (baseScr, emosUsed);
    }

    private(int, List<Emoji>) GetScoreScript(ReactionState reactionState, List<EmojiAmountOp> reactionEventEmojies) {
        emojisToCount.Clear();
        foreach(EmojiAmount e in reactionState.Emojies) {
            emojisToCount.Add(e);
        }
        (int baseScoreScript, List<Emoji> emosUsed) = GetBaseScoreScript(emojisToCount, reactionEventEmojies);
        return (baseScoreScript, emosUsed);
    }

    /// <summary>
    /// Each event emoji removes its first match from emojisToCount and adds its GetScore; the
    /// removal keeps one reaction emoji from scoring twice.
    /// </summary>
    private static(int, List<Emoji>) GetBaseScoreScript(List<EmojiAmount> emojisToCount, List<EmojiAmountOp> reactionEventEmojies) {
        int baseScore = 0;
        int numCount = 0;
        int modCount = reactionEventEmojies.Count; // Considero a quantidade de emojis depede do modificador
        List<Emoji> vodEmojisUsed = new List<Emoji>();
        foreach(EmojiAmountOp emoji in reactionEventEmojies) {
            EmojiAmount end = emojisToCount.Find((EmojiAmount e) => e.emoji == emoji.emoji);
            if(end != null && emojisToCount.Remove(end)) {
                baseScore += emoji.GetScore(end);
                numCount++;
                vodEmojisUsed.Add(emoji.emoji);
            }
        }

        // Leftover wildcards fill the unmatched slots at their own amount, in list order: 3 event
        // emojis with 1 matched and 4 wildcards left adds the first 2. Wildcards are not put in
        // the returned emoji list.
        if(numCount < modCount) {
            if(emojisToCount.Count > 0) {
                wildCards.Clear();
                foreach(EmojiAmount end in emojisToCount) {
                    if(end.emoji.isWildCard) {
                        wildCards.Add(end);
                    }
                }
                int numWildCards = wildCards.Count;
                if(numWildCards > 0) {
                    int restNumCount = modCount - numCount;
                    int minFC = restNumCount < numWildCards ? restNumCount : numWildCards;
                    for(int i = 0; i < minFC; i++) {
                        baseScore += wildCards[i].amount;
                        numCount++;
                    }
                }
            }
        }
        return (baseScore, vodEmojisUsed);
    }

    public static int GetBaseScore(Reaction reaction, List<EmojiAmountOp> reactionEventEmojies) {
        emojisToCount.Clear();
        foreach(EmojiAmount e in reaction.emojis) {
            emojisToCount.Add(e);
        }
        (int baseScoreScript, _) = GetBaseScoreScript(emojisToCount, reactionEventEmojies);
        return baseScoreScript;
    }
}
