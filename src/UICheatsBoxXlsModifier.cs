/*
 * Debug box for editing the GlobalVars table. The dropdown lists variable names, the input field
 * shows the chosen variable's current value, and Apply writes an integer back. AddListeners
 * removes each handler before adding it, so calls from both InitCheat and OnEnable leave one
 * registration each.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICheatsBoxXlsModifier : UICheatsBoxBase
{
    public TMP_InputField inputField;
    public Dropdown dropdown;
    public Button apply;

    public override void InitCheat(CheatTemplate newTemplate, string sectionName)
    {
        base.InitCheat(newTemplate, sectionName);
        AddListeners();
        
        FillDropdownValues();
        // Fills the field for the first option right after the options are built.
        UpdateDropdown(0);
        
    }

    void UpdateDropdown(int index)
    {
        // The variable name comes from the dropdown caption, not from the index argument. A name
        // with no matching variable shows "None".
        DB.Variable testvariable = ManagerSingleton<DataManager>.I.db.Variable.GetByID(dropdown.captionText.text);;
        if (testvariable != null)
        {
            inputField.text = testvariable.value.ToString();
        }
        else
        {
            inputField.text = "None";
        }
    }

    void FillDropdownValues()
    {
        if (SuperEnumsData.instance != null && dropdown != null)
        {
            var values= SuperEnumsData.instance.GetValues("GlobalVars");
            dropdown.ClearOptions();
            dropdown.AddOptions(values);

        }
        
    }
    void OnEnable()
    {
        AddListeners();
    }

    void AddListeners()
    {
        apply.onClick.RemoveListener(ModifyTable);
        apply.onClick.AddListener(ModifyTable);
        dropdown.onValueChanged.RemoveListener(UpdateDropdown);
        dropdown.onValueChanged.AddListener(UpdateDropdown);
    }

    void OnDisable()
    {
        apply.onClick.RemoveListener(ModifyTable);
        dropdown.onValueChanged.RemoveListener(UpdateDropdown);
    }

    void ModifyTable()
    {
        // Text that is not a whole number, such as "None" or "1.5", is ignored and nothing is
        // written.
        if (int.TryParse(inputField.text,out var value))
        {
            ManagerSingleton<DataManager>.I.db.Variable.SetVariable(dropdown.captionText.text,value);
        }
    }
}
