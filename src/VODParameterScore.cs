/*
 * GoalScore is the sum of all emoji goal amounts in the level; AddScore keeps the running total
 * between 0 and GoalScore and reports it through OnScoreChange, and EvalScore gives the fraction
 * reached, or 0 when the goal is 0.
 */
using System;

using UnityEngine;

public class VODParameterScore{

    public int CurrentScore{get; private set;}
    public int GoalScore{get; private set;}

    public event Action<int> OnScoreChange;


    public float EvalScore(){
        if (GoalScore > 0){
            return (CurrentScore + 0f)/ (GoalScore + 0f);
        }
        return 0f;
    }

    public VODParameterScore(ScreenplayLevel level){
        GoalScore = 0;
        for (int i = 0; i < level.emojisAmount.Length; i++){
            GoalScore+= level.emojisAmount[i].amount;
        }
    }

    public void AddScore(int amount){
        CurrentScore += amount;

        CurrentScore = Mathf.Clamp(CurrentScore,0,GoalScore);

        OnScoreChange?.Invoke(CurrentScore);
    }
}
