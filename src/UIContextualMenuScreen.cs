/*
 * On start, registers its menu data in the scriptable object pool and keeps the returned instance.
 * It then opens the contextual menu for that data's item actions, with this screen as owner.
 */
using UnityEngine;
using MelroTia.UI;

public class UIContextualMenuScreen : UIScreen
{
    [SerializeField]
    UICommonContextualMenu m_contextualMenu;

    [SerializeField]
    UIContextualMenuData data;

    private void Start()
    {
        data = ScriptableObjectsPool.AddScriptableObjectToPool(data);

        m_contextualMenu.OpenMenu(this, null, data.GameActionMenuItem);
    }
}
