/*
 * Declares a ChallengeLogic asset type that adds one item-type field, set in the inspector.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Logic/Challenge/BuyItemType")]
public class BuyItemschallengeLogic : ChallengeLogic
{
    [SerializeField] private InventoryItemType itemType;
}
