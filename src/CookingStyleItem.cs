/*
 * Picks the best matching recipe for a set of cooking items and derives the resulting dish's
 * stats. FindRecipe gives each recipe a fresh copy of the input list to evaluate and keeps the
 * candidate with a positive score that has the most ingredients, breaking ties by the higher
 * score. The winner is wrapped in a RecipeInfo whose constructor immediately computes trends,
 * total ingredient value and energy.
 */
using DB;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Item))]
public class CookingStyleItem : MonoBehaviour
{
    Item item;

    public Item Item { get { if (item == null) item = GetComponent<Item>(); return item; } }

    private static int MAX_INGREDIENTS = 9;

    [Header("CookingStyle is set and ingredients sorted OnDisable")]
    public Recipe[] recipes;

    /// <summary>
    /// recipeInfo is the best result so far and must not be null; pass one with a null recipe to
    /// accept any match. If no recipe improves on it, the same object is returned.
    /// </summary>
    public RecipeInfo FindRecipe(List<CookingItem> cookingItems, RecipeInfo recipeInfo)
    {
        List<CookingItem> backupCookingItemsSorted = new List<CookingItem>();

        for (int i = 0; i < recipes.Length; ++i)
        {
            // The copy is rebuilt for each recipe because EvaluateIngredients may change the list
            // it is given.
            backupCookingItemsSorted.Clear();
            foreach (var it in cookingItems)
            {
                backupCookingItemsSorted.Add(it);
            }
            float adequacyScore = recipes[i].EvaluateIngredients(backupCookingItemsSorted);
            if (adequacyScore > 0)
            {
                // Example: with a current best of 3 ingredients at score 2.5, a 4-ingredient
                // recipe scoring 1 wins, a 3-ingredient recipe scoring 2.8 wins, and a
                // 3-ingredient recipe scoring 2.5 does not.
                if (recipeInfo.recipe == null || recipes[i].ingredients.Length > recipeInfo.recipe.ingredients.Length  //Most complex wins
                    || (recipes[i].ingredients.Length == recipeInfo.recipe.ingredients.Length && adequacyScore > recipeInfo.adequacyScore))
                {
                    //Copies the cooking items list, because the original will be modified for the next recipe check
                    recipeInfo = new RecipeInfo(recipes[i], cookingItems, new List<CookingItem>(backupCookingItemsSorted), adequacyScore);
                }

            }
        }

        return recipeInfo;
    }
}

public class RecipeInfo
{
    public Recipe recipe;
    public List<CookingItem> cookingItems;
    public List<CookingItem> cookingItemsExtra;
    public float adequacyScore;
    public float adequacyPercent;

    public List<TrendName> trendNames;
    private static int MAX_TREND_NAMES = 5;

    public float ingredientsValue;
    public int energy;
    public string nameGen;

    public RecipeInfo(Recipe recipe, List<CookingItem> cookingItems, List<CookingItem> cookingItemsExtra, float adequacyScore)
    {
        this.recipe = recipe;
        this.cookingItems = cookingItems;
        this.cookingItemsExtra = cookingItemsExtra;
        this.adequacyScore = adequacyScore;
        // Average score per recipe ingredient, e.g. score 3 over a 4-ingredient recipe gives 0.75;
        // with no recipe the percent is 0.
        this.adequacyPercent = recipe != null? adequacyScore / recipe.ingredients.Length : 0;

        CalculateParams();
    }

    private void CalculateParams()
    {
        trendNames = GetRecipeTrends();
        ingredientsValue = SetIngredientsValue();
        energy = GetRecipeEnergy(ingredientsValue);
        nameGen = "TO-DO";
    }

    /// <summary>
    /// With a recipe, its own trends come first, followed by the first trend of each item in
    /// cookingItemsExtra; without one, the first trends of all cooking items are used.
    /// </summary>
    private List<TrendName> GetRecipeTrends()
    {
        List<TrendName> recipeTrends = new List<TrendName>();
        if (recipe != null)
        {
            recipeTrends.AddRange(recipe.TrendNames);
            AddCookingItemsTrends(recipeTrends, cookingItemsExtra);
        }
        else
        {
            AddCookingItemsTrends(recipeTrends, cookingItems);
        }

        return recipeTrends;
    }

    /// <summary>
    /// Adds each item's first trend unless it is already listed, stopping at MAX_TREND_NAMES (5);
    /// recipe trends already at 5 or more are kept as they are.
    /// </summary>
    private void AddCookingItemsTrends(List<TrendName> recipeTrends, List<CookingItem> cookingItems)
    {
        if (recipeTrends.Count < MAX_TREND_NAMES)
        {
            foreach (var cookingItem in cookingItems)
            {
                if (cookingItem.Item.Trends.Count > 0 && !recipeTrends.Contains(cookingItem.Item.Trends[0]))
                {
                    recipeTrends.Add(cookingItem.Item.Trends[0]);
                    if (recipeTrends.Count == MAX_TREND_NAMES)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums values over all cooking items, not only the extras; an empty list gives 0.
    /// </summary>
    private float SetIngredientsValue()
    {
        int totalValue = 0;
        foreach (var cookingItem in cookingItems)
        {
            totalValue += cookingItem.value;
        }
        return totalValue;
    }

    private int GetRecipeEnergy(float ingredientsValue)
    {
        // Energy equals the summed ingredient value, since that sum is built from whole numbers.
        return (int)ingredientsValue;
    }
}
