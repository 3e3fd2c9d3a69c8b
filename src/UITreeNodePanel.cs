/*
 * Panel contract: Setup shows a node's data and button; Unsetup releases.
 */
using UnityEngine;

public abstract class UITreeNodePanel : MonoBehaviour
{
    #region METHODS

    public abstract void Setup(ScriptableObject data, UITreeNodeBttn bttn);
    public abstract void Unsetup();

    #endregion
}
