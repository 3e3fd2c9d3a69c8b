/*
 * Cooking screen: lists Food and Ingredient items stored in the cooking workbench, lets the player
 * add or remove units as ingredients of a selected-ingredients game state, and shows the recipe
 * that state resolves. Init must run first; it stores the state, sets the six-ingredient cap and
 * loads items through a callback, building one UICookingItem row per entry with focus callbacks.
 * The focused row drives which shortcuts appear. Each accepted add or remove refreshes the
 * used-items text, the recipe panel and the shortcuts, in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using DB;
using System;
using MelroTia.UI;

public class UICooking : UIScreen
{
    [SerializeField]
    private UICookingItem UIICookingItemPref;
    [SerializeField]
    private Transform UICookingItemsPanel;

    [SerializeField]
    private TextMeshProUGUI itemsUsed;
    [SerializeField]
    private Slider sliderAdecuacyPer;
    [SerializeField]
    private TextMeshProUGUI AdecuacyScore;

    [SerializeField]
    private TextMeshProUGUI recipeName;
    [SerializeField]
    private Image recipeImg;

    [SerializeField]
    private TextMeshProUGUI recipeFinalName;
    [SerializeField]
    private TextMeshProUGUI cookingStyleName;
    [SerializeField]
    private TextMeshProUGUI ingredientsAmount;

    [SerializeField]
    private UICommonShortcuts UIshortcuts;

    /// <summary>
    /// The ingredient selection state; null until Init, and UpdateShorcuts does nothing while it is
    /// null.
    /// </summary>
    private GameStateCookingSelectIngredients cookingIngredients;

    private List<UICookingItem> UICookingItems;
    /// <summary>
    /// Row currently under focus, set on enter and cleared on exit only if it is still the same
    /// row.
    /// </summary>
    private UICookingItem cItemSelect = null;

    private int maxIng;

    /// <summary>
    /// Clears every label and hides the recipe image so the panel starts empty before any
    /// ingredient is chosen.
    /// </summary>
    void Awake()
    {
        itemsUsed.text = "";
        recipeFinalName.text = "";
        recipeName.text = "";
        recipeImg.enabled = false;
        cookingStyleName.text = "";
        ingredientsAmount.text = "0/0";
        sliderAdecuacyPer.value = 0;
        AdecuacyScore.text = "0";
    }

    public void Init(GameStateCookingSelectIngredients cookingIngredients)
    {
        this.cookingIngredients = cookingIngredients;
        maxIng = 6;
        LoadCookingItems();
    }

    /// <summary>
    /// Submit adds while the focused row has units left and fewer than maxIng are selected, and
    /// AlternateButton2 removes once that row has been used. The create, record and stream
    /// shortcuts appear only with at least one ingredient selected. With no focused row, only that
    /// last group is updated.
    /// </summary>
    private void UpdateShorcuts()
    {
        if (cookingIngredients != null)
        {
            if (cItemSelect)
            {
                if (cItemSelect.HasAtLeastOne() && cookingIngredients.ingSelected.Count < maxIng)
                {
                    UIshortcuts.ShowShortcut(InputManager.inputs.UI.Submit, LocaleManager.getLiteral("_ui_shortcuts_add_ing"), AddIngredient);
                }
                else
                {
                    UIshortcuts.HideShortcut(InputManager.inputs.UI.Submit);
                }
                if (cItemSelect.IsUsed())
                {
                    UIshortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral("_ui_shortcuts_remove_ing"), RemoveIngredient);
                }
                else
                {
                    UIshortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
                }
            }
            if (cookingIngredients.ingSelected.Count > 0)
            {
                UIshortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, LocaleManager.getLiteral("_ui_shortcuts_create_recipe"), CreateRecipe);
                UIshortcuts.ShowShortcut(InputManager.inputs.UI.RightShoulder, LocaleManager.getLiteral("_ui_shortcuts_record_recipe"), RecordRecipe);
                UIshortcuts.ShowShortcut(InputManager.inputs.UI.LeftShoulder, LocaleManager.getLiteral("_ui_shortcuts_stream_recipe"), StreamVideoGame);
            }
            else
            {
                UIshortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton1);
                UIshortcuts.HideShortcut(InputManager.inputs.UI.RightShoulder);
                UIshortcuts.HideShortcut(InputManager.inputs.UI.LeftShoulder);
            }
                
        }
    }

    void LoadCookingItems()
    {
        // Filter: Food or Ingredient type stored in the WorkbenchCooking space; results arrive in
        // OnCookingItemsLoaded.
        ManagerSingleton<DataManager>.get.db.Inventory.LoadInventories(o => (o.type == InventoryItemType.Food || o.type == InventoryItemType.Ingredient) && o.space == InventorySpace.WorkbenchCooking, null, OnCookingItemsLoaded);
    }

    private void OnCookingItemsLoaded(List<Inventory> invs)
    {
        bool isFirstSelected = false;
        UICookingItems = new List<UICookingItem>();
        foreach (var inv in invs)
        {
            // Inventory entries whose item lacks a CookingItem component get no row.
            var cItem = inv.item.GetComponent<CookingItem>();
            if (cItem != null)
            {
                var uiCookingItem = Instantiate(UIICookingItemPref, UICookingItemsPanel);
                uiCookingItem.Initialize(cItem, inv, OnEnterItem, OnExitItem);
                UICookingItems.Add(uiCookingItem);
                // Only the first created row becomes the first selected element and triggers the
                // initial shortcut update.
                if (!isFirstSelected)
                {
                    SetFirstSelected(uiCookingItem.gameObject);
                    UpdateShorcuts();
                    isFirstSelected = true;
                }
            }    
        }
    }

    void AddIngredient()
    {
        // A unit is taken from the row only if the state accepted the ingredient, so row counts
        // follow the selection.
        if (cItemSelect != null && cookingIngredients.AddIngredient(cItemSelect.CookingItem))
        {
            cItemSelect.SubtractUnit();
            UpdateUsedItems();
            UpdateRecipe();
            UpdateShorcuts();
        }
    }

    void RemoveIngredient()
    {
        if (cItemSelect != null && cookingIngredients.RemoveIngredient(cItemSelect.CookingItem))
        {
            cItemSelect.AddUnit();
            UpdateUsedItems();
            UpdateRecipe();
            UpdateShorcuts();
        }
    }

    private void OnExitItem(UICookingItem cItem)
    {
        // Comparing with the current row keeps an exit event from an earlier row from clearing a
        // newer focus.
        if (cItem == cItemSelect)
            cItemSelect = null;
    }

    private void OnEnterItem(UICookingItem cItem)
    {
        if (cItem != null)
        {
            cItemSelect = cItem;
            UpdateShorcuts();
        }  
    }

    void UpdateUsedItems()
    {
        // Builds "name count" for each used row, comma separated with a final period; rows started
        // at 3 with 1 left and at 2 with 1 left give "A 2, B 1.".
        string used = "";
        for (int i = 0; i < UICookingItems.Count; i++)
        {
            var cItem = UICookingItems[i];
            if (cItem.IsUsed())
            {
                used += (used.Length > 0 ? ", " : "") + cItem.GetCookingInfo();
            }
        }
        if (used.Length > 0)
        {
            used += ".";
        }
        itemsUsed.text = used;
    }

    void UpdateRecipe()
    {
        // Shows the selected count over the cap, for example 2/6.
        ingredientsAmount.text = cookingIngredients.ingSelected.Count.ToString() + "/" + maxIng.ToString();
        recipeImg.enabled = true;
        if (cookingIngredients.RecipeSelected.recipe != null)
        {
            RecipeInfo recipeData = cookingIngredients.RecipeSelected;
            // Adequacy is shown in whole steps: 0.73 gives floor(3.65) = 3.
            sliderAdecuacyPer.value = Mathf.Floor(recipeData.adequacyPercent*5);
            AdecuacyScore.text = recipeData.adequacyScore.ToString();
            recipeFinalName.text = recipeData.nameGen;
            recipeName.text = recipeData.recipe.name.locale;
            cookingStyleName.text = recipeData.recipe.cookingStyle.Item.id.Locale;
            recipeImg.sprite = recipeData.recipe.icon;
        }
        else
        {
            sliderAdecuacyPer.value = 0;
            AdecuacyScore.text = "0";
            recipeName.text = "";
            cookingStyleName.text = "";
            // Without a matching recipe but with ingredients, the default food result's name and
            // icon are shown; with no ingredients the image is hidden.
            if (cookingIngredients.ingSelected.Count > 0)
            {
                recipeFinalName.text = cookingIngredients.DefFoodResult.Item.id.Locale;
                recipeImg.sprite = cookingIngredients.DefFoodResult.Item.icon;
            }
            else
            {
                recipeFinalName.text = "";
                recipeImg.enabled = false;
            }         
        }
    }

    void RecordRecipe()
    {
        // CreateRecipe gates each finishing action; the state changes only when it returns true.
        if (cookingIngredients.CreateRecipe())
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateCapturableCooking");
        }
    }

    void CreateRecipe()
    {
        if (cookingIngredients.CreateRecipe())
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }

    void StreamVideoGame()
    {
        if (cookingIngredients.CreateRecipe())
        {
            // The trends chosen in the selection data are added to streaming before switching to
            // the cooking stream state.
            var data = cookingIngredients.seldata;
            ManagerSingleton<DataManager>.get.streaming.AddTrends(data.GetSelectedTrends());
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateStremableCooking");
        }
    }
}
