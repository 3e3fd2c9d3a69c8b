/*
 * Tracks one emoji's count toward its level goal: AddEmoji accepts only a matching emoji, adds
 * nothing once the goal is met, keeps the count between zero and the goal, and raises
 * OnAmountChange on every matching call, even when the count is unchanged.
 */
using System;

public class EmojiScoreState{

    public Emoji Emoji{get; private set;}
    public int CurrentAmount{get; private set;}
    public int GoalAmount{get; private set;}

    public event Action<int> OnAmountChange;

    public EmojiScoreState(EmojiAmount emojiAmount){
        Emoji = emojiAmount.emoji;
        GoalAmount = emojiAmount.amount;
        CurrentAmount = 0;
    }

    public void AddEmoji(Emoji emoji,int amount){
        if(Emoji == emoji){
            if(CurrentAmount < GoalAmount){
                CurrentAmount += amount;
                
                // A count above goal × GetBonusEmojis(1f) × 0.9 snaps straight to the goal; with
                // goal 10 and a factor of 0.5 the threshold is 4.5, so a count of 5 becomes 10.
                if(CurrentAmount > GoalAmount * ManagerSingleton<DataManager>.get.WorkbenchTrees.GetBonusEmojis(1f)*0.9f){
                    CurrentAmount = GoalAmount;
                }

                if(CurrentAmount > GoalAmount){
                    CurrentAmount = GoalAmount;
                }
                
                if(CurrentAmount < 0){
                    CurrentAmount = 0;
                }
            }

            OnAmountChange?.Invoke(CurrentAmount);
        }
    }

    public bool IsComplete(){
        return CurrentAmount >= GoalAmount;
    }
}
