/*
 * Keeps one EmojiScoreState per emoji goal of a level and changes them through reaction scoring
 * and through board effects. Every change goes through AddEmojiNeeded, which offers the amount to
 * all states, so only states holding that emoji move, and each state does its own clamping.
 * AddReactionScore pairs an event's emojis with a reaction's emojis, and the Effect methods
 * reshape the current counts.
 */
using System;
using System.Collections.Generic;


public class EmojisScoreController{
    public EmojiScoreState[] EmojisNeededState {get; private set;}

    /// <summary>
    /// Scratch list rebuilt on each AddReactionScore call; matched entries are removed so one
    /// reaction emoji can serve only one event emoji.
    /// </summary>
    private List<EmojiAmount> emojisToCount;

    public EmojisScoreController(ScreenplayLevel level){
        EmojisNeededState = new EmojiScoreState[level.emojisAmount.Length];
        emojisToCount = new List<EmojiAmount>();
        for(int i = 0; i < EmojisNeededState.Length; i++){
            EmojisNeededState[i] = new EmojiScoreState(level.emojisAmount[i]);
        }
    }

    public void AddReactionScore(List<EmojiAmount> reactionEmojies, List<EmojiAmountOp> reactionEventEmojies , bool canDownGrade, int extraAmount,float negativeModifier){
        emojisToCount.Clear();

        int numWildCard = 0;
        foreach(EmojiAmount e in reactionEmojies){
            if(!e.emoji.isWildCard)
                emojisToCount.Add(e);
            else
                numWildCard++;
        }

        // Each event emoji takes the first unused non-wildcard reaction emoji with the same emoji,
        // otherwise one remaining wildcard, otherwise nothing.
        foreach(EmojiAmountOp reactEvEmoji in reactionEventEmojies){
            int indexEmoji = emojisToCount.FindIndex(e => e.emoji == reactEvEmoji.emoji);
            if(indexEmoji != -1){
                EmojiAmount emojiApply = emojisToCount[indexEmoji];
                emojisToCount.RemoveAt(indexEmoji);

                int baseEmojiAmount = reactEvEmoji.GetScore(emojiApply);
                // Results below one count only when canDownGrade is set. extraAmount pushes away
                // from zero (a base of 0 gets +extra), then negatives are scaled and truncated
                // toward zero: base -3, extra 2 and modifier 0.5 give -5, then -2.
                if(baseEmojiAmount > 0 || canDownGrade){
                    baseEmojiAmount += baseEmojiAmount >= 0 ? extraAmount : -extraAmount;
                    
                    if(baseEmojiAmount < 0)
                        baseEmojiAmount = (int) (baseEmojiAmount * negativeModifier);
                    
                    if(baseEmojiAmount != 0)
                        AddEmojiNeeded(reactEvEmoji.emoji,baseEmojiAmount);
                }
            }else if(numWildCard > 0){
                // A wildcard match adds the event's raw amount, with neither extraAmount nor
                // negativeModifier applied.
                numWildCard--;
                if(reactEvEmoji.amount > 0 || canDownGrade)
                    AddEmojiNeeded(reactEvEmoji.emoji,reactEvEmoji.amount);
            }
        }
    }

    /// <summary>
    /// Raises every state tied at the lowest count up to the smallest count among the others:
    /// counts 2, 2, 5, 7 give both 2s +3. When all counts are equal there is no other state and
    /// nothing changes.
    /// </summary>
    public void EffectLowEquality(){
        if(EmojisNeededState.Length == 0)
            return;
        
        List<EmojiScoreState> indexSmaller = new List<EmojiScoreState>();
        indexSmaller.Add(EmojisNeededState[0]);

        for(int i = 1; i < EmojisNeededState.Length; i++){
            if(indexSmaller[0].CurrentAmount == EmojisNeededState[i].CurrentAmount){
                indexSmaller.Add(EmojisNeededState[i]);
            }else if(indexSmaller[0].CurrentAmount > EmojisNeededState[i].CurrentAmount){
                indexSmaller.Clear();
                indexSmaller.Add(EmojisNeededState[i]);
            }
        }

        EmojiScoreState lowerEmojiNotOnMin = null;
        for(int j = 0; j < EmojisNeededState.Length; j++){
            if(!indexSmaller.Contains(EmojisNeededState[j]) && (lowerEmojiNotOnMin == null || lowerEmojiNotOnMin.CurrentAmount > EmojisNeededState[j].CurrentAmount)){
                lowerEmojiNotOnMin = EmojisNeededState[j];
            }
        }

        if(lowerEmojiNotOnMin != null && indexSmaller[0].CurrentAmount < lowerEmojiNotOnMin.CurrentAmount){
            for(int j = 0; j < indexSmaller.Count; j++){
                AddEmojiNeeded(indexSmaller[j].Emoji, lowerEmojiNotOnMin.CurrentAmount - indexSmaller[j].CurrentAmount);
            }
        }
    }

    /// <summary>
    /// Unfinished states whose filled fraction is at least percentage get a whole goal's worth,
    /// which the state clamps to its goal; goal 10 with 8 and percentage 0.75 gives 0.8, so it
    /// fills.
    /// </summary>
    public void EffectFillIf(float percentage){
        for(int i = 0; i < EmojisNeededState.Length; i++){
            if(EmojisNeededState[i].CurrentAmount != EmojisNeededState[i].GoalAmount && (float) EmojisNeededState[i].CurrentAmount / EmojisNeededState[i].GoalAmount >= percentage){
                AddEmojiNeeded(EmojisNeededState[i].Emoji, EmojisNeededState[i].GoalAmount);
            }
        }
    }

    public void EffectFillEmpty(int value){
        for(int i = 0; i < EmojisNeededState.Length; i++){
            if(EmojisNeededState[i].CurrentAmount == 0){
                AddEmojiNeeded(EmojisNeededState[i].Emoji, value);
            }
        }
    }

    /// <summary>
    /// Only states that have started but are unfinished get value; EffectFillEmpty covers the ones
    /// still at zero.
    /// </summary>
    public void EffectFillNoEmpty(int value){
        for(int i = 0; i < EmojisNeededState.Length; i++){
            if(EmojisNeededState[i].CurrentAmount > 0 && EmojisNeededState[i].CurrentAmount != EmojisNeededState[i].GoalAmount){
                AddEmojiNeeded(EmojisNeededState[i].Emoji, value);
            }
        }
    }

    /// <summary>
    /// Moves every unfinished state to the truncated mean of the unfinished counts, and only when
    /// there are at least two: 3, 6 and 8 average 5.67, so 5, adding +2, -1 and -3.
    /// </summary>
    public void EffectEquality(){
        int sum = 0;
        int numEmojisValid = 0;

        for(int i = 0; i < EmojisNeededState.Length; i++){
            if(EmojisNeededState[i].CurrentAmount != EmojisNeededState[i].GoalAmount){
                sum += EmojisNeededState[i].CurrentAmount;
                numEmojisValid++;
            }
        }

        if(numEmojisValid > 1){
            int amount = (int) ((float) sum / numEmojisValid);
            for(int i = 0; i < EmojisNeededState.Length; i++){
                if(EmojisNeededState[i].CurrentAmount != EmojisNeededState[i].GoalAmount){
                    AddEmojiNeeded(EmojisNeededState[i].Emoji, amount - EmojisNeededState[i].CurrentAmount);
                }
            }
        }

    }

    /// <summary>
    /// Zero is skipped because a matching state would otherwise still raise OnAmountChange with
    /// nothing changed.
    /// </summary>
    private void AddEmojiNeeded(Emoji emoji,int amount){
        if(amount == 0)
            return;
        
        foreach(EmojiScoreState w in EmojisNeededState)
            w.AddEmoji(emoji, amount);
    }
    
}
