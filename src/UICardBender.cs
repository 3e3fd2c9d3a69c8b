using System.Collections.Generic;
using UnityEngine;
using MelroTia.UI;

public class UICardBender : MonoBehaviour
{
    [SerializeField, Tooltip("Transform used as anchor to position the cards.")]
    private Transform pivot;
    [SerializeField]
    private RectTransform[] cards;

    private List<RectTransform> activeCards;
    private List<UIButtonBase> cardButtons;

    [SerializeField]
    private float Spacing;  // Space going to be between each card
    [SerializeField]
    private float Height;   // Height of the arc
    [SerializeField]
    private Vector2 PivotOffset;
    [SerializeField]
    private float BentAngle;

    private float CardWidth;

    private void Awake()
    {
        activeCards = new List<RectTransform>();
        cardButtons = new List<UIButtonBase>();
        foreach (RectTransform card in cards) {
            cardButtons.Add(card.GetComponent<UIButtonBase>());
        }
    }

    public void Bend()
    {
        // Refresh list of active cards (startSelector and endSelector may deactivate some cards)
        activeCards.Clear();
        foreach (RectTransform card in cards)
        {
            if (card.gameObject.activeSelf) activeCards.Add(card);
        }

        if (activeCards.Count > 0)
        {
            CardWidth = activeCards[0].rect.width;
            int quantityOfCards = activeCards.Count;
            float angle = -BentAngle;
            float angleBetweenCards = angle / quantityOfCards;

            // The middle card is going to be perfectly vertical, therefor the first angle must be calculated
            float firstAngle = CalcFirstAngle(angle);

            // The width occupied by all the cards, this is going to be 0,0 point, which in this case is the leftmost point
            float handWidth = CalcHandWidth(quantityOfCards);

            Vector2 pivotV2 = new Vector2(PivotOffset.x, PivotOffset.y);
            float posXFirstCard = activeCards[0].parent.InverseTransformPoint(pivot.position).x - (handWidth / 2f);

            for (int i = 0; i < quantityOfCards; i++)
            {
                RectTransform card = activeCards[i];

                float cardAngle = quantityOfCards > 1 ? firstAngle + (i * angleBetweenCards) : 0;

                float cardPos_x = posXFirstCard + (CardWidth / 2f);

                // Calc Y
                float y_height = Mathf.Abs(cardAngle) * Height;
                float cardPos_y = pivotV2.y - y_height;

                Vector3 eulerRot = new Vector3(0, 0, cardAngle);
                Vector3 cardPos = new Vector3(cardPos_x, cardPos_y, card.transform.position.z);

                card.transform.rotation = Quaternion.Euler(eulerRot);
                card.localPosition = cardPos;

                posXFirstCard += CardWidth + Spacing;
            }
            UIButtonBase prevBtn = null;
            for (int i = 0; i < cardButtons.Count; i++) {
                if (cardButtons[i].gameObject.activeSelf) {
                    SetButtonNavigation(cardButtons[i], prevBtn, FindNextButtonActive(i + 1));
                    prevBtn = cardButtons[i];
                }
            }
        }
    }

    private UIButtonBase FindNextButtonActive(int i) {
        for (; i < cardButtons.Count; ++i){
            if (cardButtons[i].gameObject.activeSelf){
                return cardButtons[i];
            }
        }
        return null;
    }

    private void SetButtonNavigation(UIButtonBase cardButton, UIButtonBase left, UIButtonBase right){
        var nav = cardButton.navigation;
        nav.selectOnLeft = left;
        nav.selectOnRight = right;
        cardButton.navigation = nav;
    }

    // Returns the angle of the first card, since we need a vertical card, we need to modify it
    // We take advantage of the fact that we know one of the angles of the triangle at Angle.
    // We assume we can ignore the height of the cards, even if is not true
    /// <summary>Returns the angle of the first card, since we need a vertical card, we need to modify it</summary>
    private float CalcFirstAngle(float fullAngle)
    {
        // The percentage of the card used for rotating. The bottom part of the cards are going to be always hidden
        // This works as if the card where a rigid body and the pivot is between the bottom and the center of the card
        float ratio = 0.1F;

        float firstAngle = -(fullAngle / 2) + (fullAngle * ratio);

        return firstAngle;
    }

    // The Arc (rombo -> with this form -> /\ <- ) is not a perfect Arc so:
    // The total width of the Arc is going to be the amount of cards times the width of each card,
    // plus the amount of spaces times, the space between each card
    /// <summary>
    /// The Arc (rombo -> with this form -> /\ <- ) is not a perfect Arc so:
    /// The total width of the Arc is going to be the amount of cards times the width of each card,
    /// plus the amount of spaces times, the space between each card
    /// </summary>
    private float CalcHandWidth(int quantityOfCards)
    {
        float cardsWidth = quantityOfCards * CardWidth;
        float spacesWidth = (quantityOfCards - 1) * Spacing;

        return cardsWidth + spacesWidth;
    }
}
