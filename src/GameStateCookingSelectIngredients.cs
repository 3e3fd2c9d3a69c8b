/*
 * Lets the player pick up to six cooking ingredients and turns them into one food item. On enter
 * it resets the lists, gets the inventory objects, and loads the Recipe-type Bag items that carry
 * a CookingStyleItem. When loading finishes, the current screen, cast to UICooking, is initialised
 * with this state. AddIngredient and RemoveIngredient move an item between the WorkbenchCooking
 * and CurrentRecipe spaces, keep ingSelected in step and recompute RecipeSelected; CreateRecipe
 * consumes the selection and adds a food item to the Bag. On exit, leftover selections go back to
 * the workbench and the lists are nulled, so callers may use them only between enter and exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/GameStateCookingSelectIngredients")]
public class GameStateCookingSelectIngredients : GameStateUIGeneric
{
	/// <summary>
	/// Cap checked by AddIngredient: with six already selected, a further add returns false and
	/// moves nothing.
	/// </summary>
	public const int MAX_INGREDIENTS = 6;
	
	public ItemActionFood DefFoodResult { get { return defFoodResult; } }
	
	[SerializeField]
	public ItemActionFood defFoodResult = null;
	
	public RecipeInfo RecipeSelected { get; private set; } = null;
	
	/// <summary>
	/// Items currently moved into the CurrentRecipe space, in the order they were added.
	/// </summary>
	public List<CookingItem> ingSelected { get; private set; } = null;
	public List<CookingStyleItem> cookingStylesAvailable { get; private set; } = null;
	public List<CookingItem> cookingItemsAvailable { get; private set; } = null;
	
	private DB.InventoryDAO inventoryDAO = null;
	private InventoryManager inventoryMan = null;
	public UIInventorySelectionData seldata;


    public override void OnEnterImpl()
    {
	    base.OnEnterImpl();
	    
	    cookingItemsAvailable = new List<CookingItem>();
	    cookingStylesAvailable = new List<CookingStyleItem>();
	    ingSelected = new List<CookingItem>();
		
	    inventoryDAO = ManagerSingleton<DataManager>.Instance.db.Inventory;
	    inventoryMan = ManagerSingleton<DataManager>.Instance.inventory;
		
	    // The selection is still empty here, so RecipeSelected starts as the empty baseline.
	    UpdateRecipeInfo();

	    LoadCookingStyleItems();
    }
    
    // -------------------------------------------

    void LoadCookingStyleItems()
    {
	    // The load callback below adds to this new list, replacing the one made in OnEnterImpl.
	    cookingStylesAvailable = new List<CookingStyleItem>();
	    
        inventoryDAO.LoadInventories
        (
		    (DB.Inventory o) => { return o.type == InventoryItemType.Recipe && o.space == InventorySpace.Bag; },
		    (DB.Inventory inv) => 
		    { 
				CookingStyleItem csi = inv.item.GetComponent<CookingStyleItem>();
			    if (csi != null)
				{
				    cookingStylesAvailable.Add(csi);
				}
		    },
		    OnItemsLoaded
	    );
    }
	
	public override void OnExitImpl()
	{
		// Move all Selected items to the Workbench
		foreach (CookingItem ci in ingSelected)
		{
			// An item that can no longer be found in CurrentRecipe is left untouched.
			DB.Inventory inv = inventoryMan.GetItemInventory(ci.Item.id, InventorySpace.CurrentRecipe);
			if (inv != null)
			{
				inventoryMan.Move(inv, InventorySpace.WorkbenchCooking, false);
			}
		}
		
		// After this, AddIngredient, RemoveIngredient and CreateRecipe must not be called until
		// the state is entered again.
		cookingItemsAvailable = null;
	    cookingStylesAvailable = null;
	    ingSelected = null;
	    RecipeSelected = null;
		
		base.OnExitImpl();
	}
	
	void OnItemsLoaded(List<DB.Inventory> invs)
	{
		// The cast throws InvalidCastException if the current screen is not a UICooking.
		UICooking uicooking = (UICooking)ManagerSingleton<UIManager>.Instance.currentScreen;
		uicooking.Init(this);
	}
	
	public bool AddIngredient(CookingItem cookingItem)
	{
		if (ingSelected.Count < MAX_INGREDIENTS)
		{
			DB.Inventory ing = inventoryMan.GetItemInventory(cookingItem.Item.id, InventorySpace.WorkbenchCooking);
			if (ing != null)
			{
				// The item is recorded only after a successful move, so ingSelected matches what
				// sits in CurrentRecipe.
				if (inventoryMan.Move(ing, InventorySpace.CurrentRecipe, false))
				{
					ingSelected.Add(cookingItem);
					UpdateRecipeInfo();
					return true;
				}
			}
		}
		
	    return false;
    }

	
	public bool RemoveIngredient(CookingItem cookingItem)
	{
		DB.Inventory ing = inventoryMan.GetItemInventory(cookingItem.Item.id, InventorySpace.CurrentRecipe);
		if (ing != null)
		{
			if (inventoryMan.Move(ing, InventorySpace.WorkbenchCooking, false))
			{
				// List.Remove drops only the first matching entry.
				ingSelected.Remove(cookingItem);
				UpdateRecipeInfo();
				return true;
			}
		}
		return false;
	}
	
	void UpdateRecipeInfo()
	{
		// The baseline has no recipe and zero energy; each style's FindRecipe receives the
		// previous result, and its return replaces it, so the last style's answer is kept.
		RecipeSelected = new RecipeInfo(null, ingSelected, new List<CookingItem>(), 0f);
		// Find recipes in selected CookingStyle
		if (ingSelected.Count > 0)
		{
			foreach (CookingStyleItem csi in cookingStylesAvailable)
			{
				RecipeSelected = csi.FindRecipe(ingSelected, RecipeSelected);
			}
		}
	}
    
    
	public bool CreateRecipe()
    {
	    if (ingSelected.Count > 0)
	    {
		    // Remove all Selected items
		    foreach (CookingItem ci in ingSelected)
		    {
				// One unit of each selected item is taken out of CurrentRecipe.
				inventoryMan.RemoveItem(ci.Item, InventorySpace.CurrentRecipe, 1, true);	
		    }
	
		    // Create item
		    ItemActionFood fResult = (RecipeSelected.recipe != null && RecipeSelected.recipe.foodResult != null) ? RecipeSelected.recipe.foodResult : defFoodResult;
		    // Registers dynamic data carrying the generated name, energy and trend names, then
		    // adds one unit of the returned ID to the Bag.
		    ItemID dynID = ManagerSingleton<DataManager>.Instance.db.ItemDynamicData.AddDynItem(fResult, RecipeSelected.nameGen, RecipeSelected.energy, RecipeSelected.trendNames);
		    ManagerSingleton<DataManager>.Instance.db.Inventory.AddItem(dynID, 1, InventorySpace.Bag);
		    // Clearing resets RecipeSelected to the baseline, and OnExitImpl then has nothing left
		    // to move.
		    ingSelected.Clear();
		    UpdateRecipeInfo();
		    return true;
	    }
	    
	    // With nothing selected, no item is created.
	    return false;
    }
}
