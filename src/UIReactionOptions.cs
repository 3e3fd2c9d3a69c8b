/*
 * Shows the hand of reaction cards offered for each event and passes the player's choice back to
 * the caller. Setup stores the callbacks and subscribes ShowReactions to the options controller's
 * loaded event, so cards appear each time a new set of options loads; UnSetup removes that
 * subscription. ShowReactions binds each card slot to one option, bends the hand and reports the
 * first visible card. Selecting a card puts every slot into its result state. When the chosen
 * card's sequence ends, the choice is forwarded and the hand is hidden. On mobile, a card can
 * instead be dragged onto a drop collider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIReactionOptions : MonoBehaviour
{
    /// <summary>
    /// Card slots; options beyond the number of slots are not shown.
    /// </summary>
    [SerializeField]
    private UIReaction[] reactions;

    [SerializeField]
    private UICardBender UiCardBender;

    private ReactionOptionsController reactionOptions;
    private Action<ReactionState> onReactionSelected;
    private Action<ReactionState> onReactionFocus;
    private Action<GameObject> onSelectFirstCard;

    /// <summary>
    /// True from HideReactions until the next ShowReactions.
    /// </summary>
    private bool isHide;
    /// <summary>
    /// Reset on each ShowReactions and set to true once any card reports that its not-selected
    /// sequence has ended.
    /// </summary>
    private bool noSelectedCardsEnded;

    // Mobile
    public UIDeckCard mobileHoldingCard;
    /// <summary>
    /// Drop area; releasing the held card over it counts as a selection.
    /// </summary>
    public Collider2D throwCardCollider;

    private FollowTouchController cardMovementController;


    public ReactionEvent ReactionEvent
    {
        get;
        set;
    }

    public void Setup(ReactionOptionsController reactionOptions,
        Action<ReactionState> onReactionSelected,
        Action<ReactionState> onReactionFocus,
        Action<GameObject> onSelectFirstCard)
    {
        this.reactionOptions = reactionOptions;
        this.onReactionSelected = onReactionSelected;
        this.onSelectFirstCard = onSelectFirstCard;

        this.reactionOptions.OnReactionsOptionsLoaded += ShowReactions;
        this.onReactionFocus = onReactionFocus;

        // The hand starts hidden, and cards appear only when the controller raises its loaded
        // event.
        HideReactions();
    }

    public void UnSetup()
    {
        this.reactionOptions.OnReactionsOptionsLoaded -= ShowReactions;
    }

    private void OnNoSelectedCardsEnded()
    {
        if (!noSelectedCardsEnded)
            noSelectedCardsEnded = true;
    }

    private void ShowReactions(List<ReactionState> reactStates)
    {
        noSelectedCardsEnded = false;

        int nOptions = reactStates.Count;
        int nReactions = reactions.Length;

        // Each bound card gets a countdown index that falls to 0. With 3 options and 5 slots,
        // countDown starts at 2, so slots 0, 1 and 2 receive 2, 1 and 0, and slots 3 and 4 are
        // unset.
        int countDown = (nOptions < nReactions ? nOptions : nReactions) - 1;

        for (int i = 0; i < nReactions; i++)
        {
            if (i < nOptions)
            {
                reactions[i].Setup(reactStates[i], OnReactionSelected, OnReactionSelectedEnd, OnReactionFocus,
                    countDown, OnNoSelectedCardsEnded);
            }
            else
            {
                reactions[i].Unsetup();
            }
            countDown--;
        }

        // Bending moves the cards, so positions are stored in the next loop only after this call.
        UiCardBender.Bend();

        bool firstSelected = false;
        for (int i = 0; i < nReactions; i++)
        {            
            UIReaction rea = reactions[i];
            // Have to be done after the bender
            if (rea.gameObject.activeSelf)
            {
                rea.SetPos();
                if (!firstSelected)
                {
                    firstSelected = true;
                    // Only the first active slot in array order is passed to the callback.
                    onSelectFirstCard(reactions[i].gameObject);
                }
            }
        }

        isHide = false;
    }

    public void HideReactions()
    {
        isHide = true;

        if (mobileHoldingCard != null)
        {
            mobileHoldingCard.gameObject.SetActive(false);
        }

        foreach (UIReaction reaction in reactions)
        {
            reaction.Unsetup();
        }
    }

    private void OnReactionSelected(UIReaction reaction)
    {
        foreach (UIReaction r in reactions)
        {
            // Every slot, the chosen one included, switches to its result state; only the others
            // play the not-selected sequence.
            r.SetResultState();
            if (r != reaction)
            {
                r.PlayNoSelectedSequence();
            }
        }
    }

    private void MobileReactionSelected(UIReaction reaction)
    {
        foreach (UIReaction r in reactions)
        {
            r.SetResultState();
            if (r != reaction)
            {
                r.PlayNoSelectedSequence();
            }
        }

        // Mobile
        reaction.OnSelectedMobile();
    }

    private void OnReactionSelectedEnd(ReactionState reaction)
    {
        // Runs when the chosen card's sequence ends; the caller is notified before the hand is
        // hidden.
        onReactionSelected(reaction);

        HideReactions();
    }

    private void OnReactionFocus(ReactionState reaction)
    {
        onReactionFocus(reaction);
    }

    private void DropCardMovement()
    {
        mobileHoldingCard.gameObject.SetActive(false);
    }

    private void SetupCardMovement(ReactionState reaction)
    {
        // At the start of a mobile drag, the holding card takes the reaction's look. The matching
        // slot is then hidden, and the holding card is placed where that slot was.
        mobileHoldingCard.Setup(reaction.Reaction);

        cardMovementController = mobileHoldingCard.GetComponent<FollowTouchController>();
        if (cardMovementController != null)
        {
            cardMovementController.cardState = reaction;
            cardMovementController.SetDropCallback(CheckCardDrop);
        }

        // Finds the slot by the state just stored on the follow-touch controller.
        UIReaction r = FindUIReactionByReactionState(cardMovementController.cardState);
        if (r != null)
        {
            onReactionFocus(reaction);
            r.gameObject.SetActive(false);
            foreach (UIReaction otherR in reactions)
            {
                // Other slots are shown again only if they are bound to an option.
                if (otherR != r && otherR.ReactionState != null)
                {
                    otherR.gameObject.SetActive(true);
                }
            }

            mobileHoldingCard.gameObject.transform.localPosition = r.gameObject.transform.localPosition;
        }
        // Activation is deferred through a coroutine with zero delay, so it runs after the slot
        // changes above.
        StartCoroutine(Utils.DelayedFunction(delegate { mobileHoldingCard.gameObject.SetActive(true); }, 0));
    }

    private UIReaction FindUIReactionByReactionState(ReactionState state)
    {
        foreach (UIReaction r in reactions)
        {
            // Matching is by reaction name, and the first slot with that name is returned.
            if (r.ReactionState.Reaction.name.CompareTo(state.Reaction.name) == 0)
            {
                return r;
            }
        }

        return null;
    }

    private void CheckCardDrop()
    {
        Collider2D collider = mobileHoldingCard.GetComponent<Collider2D>();
        if (collider != null)
        {
            UIReaction reaction = FindUIReactionByReactionState(cardMovementController.cardState);

            // Check if it is inside of the Drag area
            if (throwCardCollider.bounds.Intersects(collider.bounds))
            {
                if (reaction != null)
                {
                    // Selected succesfull
                    MobileReactionSelected(reaction);
                    mobileHoldingCard.gameObject.SetActive(false);
                }
            }
            else
            {
                // Not Selected
                mobileHoldingCard.gameObject.SetActive(false);
                // When the card misses the drop area, its original slot is shown again and loses
                // focus.
                reaction.gameObject.SetActive(true);
                reaction.FocusOutMobile();
            }
        }
    }
}
