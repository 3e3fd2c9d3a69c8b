/*
 * Base component for spawned network upgrade prefabs: subclasses override ApplyInteraction, which
 * does nothing by default, and the inspector hides Id and Level.
 */
using UnityEngine;


public class NetworkUpgradeItem : MonoBehaviour
{
    // =========================================================================================================================

    [HideInInspector] public NetworkUpgradeId Id;
    [HideInInspector] public int Level;

    //=======================================================================================================

    public virtual void ApplyInteraction() { }
}
