/*
 * Scores a set of cooking items against a recipe's ingredients. For each Ingredient in order,
 * EvaluateIngredients picks the cooking item whose trends score highest through
 * Ingredient.EvaluateTrendScore and adds that score. It then removes the item so one item cannot
 * serve two ingredients. If no item matches some ingredient, the whole result is 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Recipe
{
    public Sprite icon;
    public LocaleKey name;
    public ItemActionFood foodResult;
    public List<TrendName> TrendNames;
    public CookingStyleItem cookingStyle;
    public Ingredient[] ingredients;

    /// <summary>
    /// Matched items are removed from the list passed in, so the caller's list shrinks. Example:
    /// ingredients with ideal X and ideal Y, given items with trends X and Y, score 1 + 1 = 2.
    /// </summary>
    public float EvaluateIngredients(List<CookingItem> cookingItems)
    {
        float result = 0;
        foreach (Ingredient ingredient in ingredients)
        {

            // item of the iteration
            CookingItem maxCookingItemIngredient = null;

            // score of the item
            float bestIngredientScore = 0f;

            // first iteration to find ideal ingredients
            foreach (CookingItem ci in cookingItems)
            {
                // score of the ingredient
                float ingredientScore = 0f;

                foreach (TrendName itemTrendName in ci.Item.Trends)
                { 
                    ingredientScore = ingredient.EvaluateTrendScore(bestIngredientScore, itemTrendName);
                }


                if (ingredientScore > bestIngredientScore)
                {
                    bestIngredientScore = ingredientScore;
                    maxCookingItemIngredient = ci;
                }


                // second iteration to find valid ingredients
                if (bestIngredientScore < Ingredient.MAX_SCORE)
                {
                    foreach (TrendName itemTrendName in ci.Item.Trends)
                    {
                        ingredientScore = ingredient.EvaluateTrendScore(bestIngredientScore, itemTrendName);

                        if (ingredientScore > bestIngredientScore)
                        {
                            bestIngredientScore = ingredientScore;
                            maxCookingItemIngredient = ci;
                        }
                    }
                }


                // finish when the best score was found
                if (bestIngredientScore == Ingredient.MAX_SCORE)
                {
                    break;
                }
            }


            //we need at least one ingredient
            if (bestIngredientScore > 0f)
            {
                result += bestIngredientScore;
                cookingItems.Remove(maxCookingItemIngredient);
            }
            else
            {
                return 0f;
            }
        }


        return result;
    }
}

[Serializable]
public class Ingredient
{
    public static float VALID_SCORE = 0.5f;
    public static float MAX_SCORE = 1f;

    [SerializeField]
    private TrendName idealTrend;
    public TrendName IdealTrend { get { return idealTrend; } }

    [SerializeField]
    private TrendName validTrend;
    public TrendName ValidTrend { get { return validTrend; } }


    public bool HasTrendName(TrendName trendName)
    {
        // None never matches, even when both trends are None.
        return trendName != TrendName.None && (idealTrend == trendName || validTrend == trendName);
    }


    /// <summary>
    /// Example: with ideal X and valid Y, X scores 1, Y scores 0.5 and any other trend scores 0.
    /// </summary>
    public float GetScore(TrendName trendName)
    {
        float score = 0;
        if (idealTrend == trendName)
        {
            score = 1;
        }
        // only assume the valid if there is no ideal
        else if (validTrend == trendName)
        {
            // if ideal trend is None, it means that this ingredient accepts any trendname
            score = idealTrend != TrendName.None ?
                    VALID_SCORE : MAX_SCORE;
        }


        return score;
    }


    /// <summary>
    /// Returns the larger of prevMaxScore and this trend's score, so chained calls keep a running
    /// maximum; trends outside the ingredient leave it unchanged.
    /// </summary>
    public float EvaluateTrendScore(float prevMaxScore, TrendName trendName)
    {
        if (HasTrendName(trendName))
        {
            float trendScore = GetScore(trendName);
            
            if (trendScore > prevMaxScore)
            {
                return trendScore;
            }
        }

        return prevMaxScore;
    }
}
