/*
 * Builds three draw decks of unlocked reactions (start, mid and end) once at construction and
 * deals hands from them as reaction events arrive. Each deck is ordered by taking shuffled halves
 * of the poor and common cards and then spreading the special, epic and legendary cards through
 * that list at random positions. LoadReactionOptions is the per-event entry point: LoadInfo
 * rescores every reaction against the event, ChooseOptions tops up the hand, and GetReaction takes
 * the first acceptable card from the front of the matching deck. ReactionSelected moves a played
 * card from the hand to the used pile, and the public effect methods then edit the hand and the
 * mid deck in place using that pile. Only the mid deck is rebuilt when it runs dry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReactionOptionsController {
    private Screenplay screenplay;
    private ReactionEvent reactionEvent;
    private System.Random rng;

    /// <summary>
    /// reactionsOptions is the current hand and reactionsUsed the pile of played or replaced cards.
    /// Both are compared against when picking replacement reactions, so no card is offered twice.
    /// </summary>
    private List<ReactionState> reactionsOptions, reactionsUsed;
    private float chanUsedCard, chanEmojiMatch, chanEmojiOverUsed;
    /// <summary>
    /// Hand size for Mid events, taken from level.cardsHand. Start and End events use a database
    /// value instead.
    /// </summary>
    private int maxReactions;

    /// <summary>
    /// Draw decks, each consumed from the front by GetReaction. reactsInfoAll instead keeps every
    /// unlocked reaction of all types and is only rescored, never drawn from.
    /// </summary>
    private List<ReactionInfo> reactsInfoStart;
    private List<ReactionInfo> reactsInfoMid;
    private List<ReactionInfo> reactsInfoEnd;
    private List<ReactionInfo> reactsInfoAll;

    /// <summary>
    /// The mid tiers are kept as fields, unlike the start and end tiers, so that
    /// RegenerateReactsInfoMidDeck can rebuild the mid deck from them later.
    /// </summary>
    private List<ReactionInfo> reactsInfoMidPoor, reactsInfoMidCommon, reactsInfoMidSpecial,
        reactsInfoMidEpic, reactsInfoMidLegendary;

    /// <summary>
    /// Starts at End, so the first event of any other type clears the (empty) hand in LoadInfo.
    /// </summary>
    private ReactionType lastReactionType = ReactionType.End;
    /// <summary>
    /// Position in reactionsOptions of the card most recently placed by AddReactionStateToHand. It
    /// stays -1 until the first card is added.
    /// </summary>
    private int lastReactionAddedToHand = -1;
    /// <summary>
    /// One-shot flag that lets the next GetReaction take a card without the IsValidUnlocked check.
    /// GetReaction resets it to false at the end of each draw.
    /// </summary>
    private bool allowNextCardNoUnlocked = false;
    /// <summary>
    /// Hand position the last selected card held before removal. ChangeUsedCard reuses it to drop
    /// the replacement card into the same slot.
    /// </summary>
    private int lastReactionHandSelectedIndex = 0;

    /// <summary>
    /// Raised at the end of every LoadReactionOptions with the hand list itself, not a copy.
    /// </summary>
    public event Action<List<ReactionState>> OnReactionsOptionsLoaded;

    public ReactionOptionsController(List<Reaction> reactions, Screenplay screenplay,
        VODGameBalance balance, ScreenplayLevel level) {

        // Prepare reactions deck
        reactsInfoStart = new List<ReactionInfo>();
        var infosStartPoor = new List<ReactionInfo>();
        var infosStartCommon = new List<ReactionInfo>();
        var infosStartSpecial = new List<ReactionInfo>();
        var infosStartEpic = new List<ReactionInfo>();
        var infosStartLegendary = new List<ReactionInfo>();

        reactsInfoEnd = new List<ReactionInfo>();
        var infosEndPoor = new List<ReactionInfo>();
        var infosEndCommon = new List<ReactionInfo>();
        var infosEndSpecial = new List<ReactionInfo>();
        var infosEndEpic = new List<ReactionInfo>();
        var infosEndLegendary = new List<ReactionInfo>();

        reactsInfoMid = new List<ReactionInfo>();
        reactsInfoMidPoor = new List<ReactionInfo>();
        reactsInfoMidCommon = new List<ReactionInfo>();
        reactsInfoMidSpecial = new List<ReactionInfo>();
        reactsInfoMidEpic = new List<ReactionInfo>();
        reactsInfoMidLegendary = new List<ReactionInfo>();

        reactsInfoAll = new List<ReactionInfo>();
        foreach (Reaction reaction in reactions) {
            if (reaction.TrendName != TrendName.None) {
                DB.TrendData trend = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(reaction.TrendName);
                // Reactions tied to a talent trend whose popularity is zero or below are skipped
                // entirely, so they never enter any deck.
                if (trend != null && trend.sub_type == TrendSubType.Talent && trend.GetPopularity() <= 0) continue;
            }

            ReactionInfo info = new ReactionInfo(reaction);
            // Locked reactions go into no list at all. The later RemoveAll calls therefore only
            // matter if the unlocked flag changes after this point.
            if (info.unlocked) {
                switch (reaction.reactionTier.tier) {
                    case ReactionTier.Poor:
                        if (reaction.reactionType == ReactionType.Start) {
                            infosStartPoor.Add(info);
                        } else if (reaction.reactionType == ReactionType.Mid) {
                            reactsInfoMidPoor.Add(info);
                        } else {
                            infosEndPoor.Add(info);
                        }
                        break;
                    case ReactionTier.Common:
                        if (reaction.reactionType == ReactionType.Start) {
                            infosStartCommon.Add(info);
                        } else if (reaction.reactionType == ReactionType.Mid) {
                            reactsInfoMidCommon.Add(info);
                        } else {
                            infosEndCommon.Add(info);
                        }
                        break;
                    case ReactionTier.Special:
                        if (reaction.reactionType == ReactionType.Start) {
                            infosStartSpecial.Add(info);
                        } else if (reaction.reactionType == ReactionType.Mid) {
                            reactsInfoMidSpecial.Add(info);
                        } else {
                            infosEndSpecial.Add(info);
                        }
                        break;
                    case ReactionTier.Epic:
                        if (reaction.reactionType == ReactionType.Start) {
                            infosStartEpic.Add(info);
                        } else if (reaction.reactionType == ReactionType.Mid) {
                            reactsInfoMidEpic.Add(info);
                        } else {
                            infosEndEpic.Add(info);
                        }
                        break;
                    case ReactionTier.Legendary:
                        if (reaction.reactionType == ReactionType.Start) {
                            infosStartLegendary.Add(info);
                        } else if (reaction.reactionType == ReactionType.Mid) {
                            reactsInfoMidLegendary.Add(info);
                        } else {
                            infosEndLegendary.Add(info);
                        }
                        break;
                }

                // The same ReactionInfo object is shared with its typed deck, so the score and
                // valid values LoadInfo writes here are also seen through the decks.
                reactsInfoAll.Add( info );
            }
        }

        reactsInfoAll.Shuffle();

        infosStartPoor.Shuffle();
        infosStartCommon.Shuffle();
        infosStartSpecial.Shuffle();
        infosStartEpic.Shuffle();
        infosStartLegendary.Shuffle();

        // This method shuffles the mid tier lists.
        ShuffleTiersReactionInfoMid();

        infosEndPoor.Shuffle();
        infosEndCommon.Shuffle();
        infosEndSpecial.Shuffle();
        infosEndEpic.Shuffle();
        infosEndLegendary.Shuffle();

        // Starts, add commons and poor first (50% each) to then put special and up between them randomly
        int countStartHalf = Mathf.CeilToInt(infosStartPoor.Count * 0.5f);
        int countCommonHalf = Mathf.CeilToInt(infosStartCommon.Count * 0.5f);
        List<ReactionInfo> infoCommonPoorFirst = new List<ReactionInfo>();
        // The Count guard skips the GetRange calls when a tier is empty.
        if (infosStartPoor.Count > 0) infoCommonPoorFirst.AddRange(infosStartPoor.GetRange(0, countStartHalf));
        if (infosStartCommon.Count > 0) infoCommonPoorFirst.AddRange(infosStartCommon.GetRange(0, countCommonHalf));
        infoCommonPoorFirst.Shuffle();

        List<ReactionInfo> infoCommonPoorLast = new List<ReactionInfo>();
        if (infosStartPoor.Count > 0) infoCommonPoorLast.AddRange(infosStartPoor.GetRange(countStartHalf, infosStartPoor.Count - countStartHalf));
        if (infosStartCommon.Count > 0) infoCommonPoorLast.AddRange(infosStartCommon.GetRange(countCommonHalf, infosStartCommon.Count - countCommonHalf));
        infoCommonPoorLast.Shuffle();

        // Start list, check and set
        reactsInfoStart.AddRange(infoCommonPoorFirst);
        // Higher tiers are inserted only after the first half is in place, each call spreading its
        // cards over the list as it stands then. The second half of poor and common cards is
        // appended afterwards and so always sits at the back.
        AddCardsToStartReacts(infosStartLegendary);
        AddCardsToStartReacts(infosStartSpecial);
        AddCardsToStartReacts(infosStartEpic);
        reactsInfoStart.AddRange(infoCommonPoorLast);

        // Remove all units with not available
        reactsInfoStart.RemoveAll(x => !x.unlocked);

        // End list, add poor and commons to then put special and up between them randomly
        ShuffleAndAddReactionInfoMid();
        // Reuses the Ceil split from the start deck for the end tiers;
        // ShuffleAndAddReactionInfoMid just above has already built the mid deck.
        countStartHalf = Mathf.CeilToInt(infosEndPoor.Count * 0.5f);
        countCommonHalf = Mathf.CeilToInt(infosEndCommon.Count * 0.5f);

        List<ReactionInfo> infoMidPoorFirst = new List<ReactionInfo>();
        if (infosEndPoor.Count > 0) infoMidPoorFirst.AddRange(infosEndPoor.GetRange(0, countStartHalf));
        if (infosEndCommon.Count > 0) infoMidPoorFirst.AddRange(infosEndCommon.GetRange(0, countCommonHalf));
        infoMidPoorFirst.Shuffle();

        List<ReactionInfo> infoMidPoorLast = new List<ReactionInfo>();
        if (infosEndPoor.Count > 0) infoMidPoorLast.AddRange(infosEndPoor.GetRange(countStartHalf, infosEndPoor.Count - countStartHalf));
        if (infosEndCommon.Count > 0) infoMidPoorLast.AddRange(infosEndCommon.GetRange(countCommonHalf, infosEndCommon.Count - countCommonHalf));
        infoMidPoorLast.Shuffle();

        reactsInfoEnd.AddRange(infoMidPoorFirst);
        // For the end deck the order is legendary, epic, special, whereas the start deck inserts
        // legendary, special, epic.
        AddCardsToEndReacts(infosEndLegendary);
        AddCardsToEndReacts(infosEndEpic);
        AddCardsToEndReacts(infosEndSpecial);
        reactsInfoEnd.AddRange(infoMidPoorLast);
        reactsInfoEnd.RemoveAll(x => !x.unlocked);

        // Prints the mid deck order produced by ShuffleAndAddReactionInfoMid, tier and localized
        // name, one line per card.
        Debug.Log("-- Start Log Mid Deck Order --");
        for (int db = 0; db < reactsInfoMid.Count; ++db) {
            Debug.Log(reactsInfoMid[db].reaction.reactionTier.tier.ToString() + ": " + reactsInfoMid[db].reaction.reactionName.locale);
        }
        Debug.Log("-- End Log Mid Deck Order --");
        // These assignments come after deck building because the deck code above does not use
        // them.
        this.screenplay = screenplay;
        this.maxReactions = level.cardsHand;
        this.chanUsedCard = balance.chanUsedCard;
        this.chanEmojiMatch = balance.chanEmojiMatch;
        this.chanEmojiOverUsed = balance.chanEmojiOverUsed;

        this.reactionsUsed = new List<ReactionState>();
        this.reactionsOptions = new List<ReactionState>();
        this.rng = new System.Random();
    }

    private void ShuffleTiersReactionInfoMid() {
        reactsInfoMidPoor.Shuffle();
        reactsInfoMidCommon.Shuffle();
        reactsInfoMidSpecial.Shuffle();
        reactsInfoMidEpic.Shuffle();
        reactsInfoMidLegendary.Shuffle();
    }

    private void ShuffleAndAddReactionInfoMid() {
        // A plain int cast truncates here, unlike the CeilToInt used for start and end, so the
        // second half gets the extra card. For example, 5 poor cards give 2 first and 3 last.
        int countStartHalf = (int)(reactsInfoMidPoor.Count * 0.5f);
        int countCommonHalf = (int)(reactsInfoMidCommon.Count * 0.5f);

        List<ReactionInfo> infoMidPoorFirst = new List<ReactionInfo>();
        if (reactsInfoMidPoor.Count > 0) infoMidPoorFirst.AddRange(reactsInfoMidPoor.GetRange(0, countStartHalf));
        if (reactsInfoMidCommon.Count > 0) infoMidPoorFirst.AddRange(reactsInfoMidCommon.GetRange(0, countCommonHalf));
        infoMidPoorFirst.Shuffle();

        List<ReactionInfo> infoMidPoorLast = new List<ReactionInfo>();
        if (reactsInfoMidPoor.Count > 0) infoMidPoorLast.AddRange(reactsInfoMidPoor.GetRange(countStartHalf, reactsInfoMidPoor.Count - countStartHalf));
        if (reactsInfoMidCommon.Count > 0) infoMidPoorLast.AddRange(reactsInfoMidCommon.GetRange(countCommonHalf, reactsInfoMidCommon.Count - countCommonHalf));
        infoMidPoorLast.Shuffle();

        // The result is appended to whatever reactsInfoMid already holds, so during a rebuild the
        // fresh cards follow any cards still left.
        reactsInfoMid.AddRange(infoMidPoorFirst);
        reactsInfoMid.AddRange(infoMidPoorLast);
        // Specials are spread first, then epics, then legendaries, each over the list as grown by
        // the previous call. The legendaries can therefore land between any of the earlier cards.
        AddCardsToMidReacts(reactsInfoMidSpecial);
        AddCardsToMidReacts(reactsInfoMidEpic);
        AddCardsToMidReacts(reactsInfoMidLegendary);
    }

    /// <summary>
    /// Called from GetReaction when no mid card can be drawn. It reshuffles the tier lists and
    /// appends a newly ordered full mid deck.
    /// </summary>
    private void RegenerateReactsInfoMidDeck() {
        reactsInfoAll.Shuffle();
        ShuffleTiersReactionInfoMid();
        ShuffleAndAddReactionInfoMid();

        // Remove cards in hand to do not repeat
        foreach (var option in reactionsOptions) {
            // Matching is by reactionName.key string, so every deck entry with the same key as a
            // card in hand is dropped. That includes copies that entered from the rebuild.
            reactsInfoMid.RemoveAll(y => y.reaction.reactionName.key.CompareTo(option.Reaction.reactionName.key) == 0);
        }
    }

    public void ReactionSelected(ReactionState reactionState) {
        reactionsUsed.Add(reactionState);
        // FindIndex runs before Remove so it records the slot the card held. It yields -1 if the
        // card is not in the hand, and AddReactionStateToHand then appends instead of inserting.
        lastReactionHandSelectedIndex = reactionsOptions.FindIndex(x => x.Reaction == reactionState.Reaction);
        reactionsOptions.Remove(reactionState);
    }

    private void ShuffleReactions() {
        reactsInfoAll.Shuffle();
    }

    /// <summary>
    /// Per-event entry point: LoadInfo first so the scores and valid flags are current, then the
    /// optional redraw, the buff reset, the last card's effect, and finally the notification.
    /// </summary>
    public void LoadReactionOptions(ReactionEvent reactionEvent, ReactionState lastState) {
        this.reactionEvent = reactionEvent;
        LoadInfo();
        if(lastState == null){
            // If its first time loading cards we set new info.
            ChooseOptions();
        } else if (lastState.Reaction.effect != null) {
            // The hand is kept as is only when the last played card's effect is a
            // ReactionEffectStayRound (or derives from it) and the hand still has cards. In every
            // other case ChooseOptions tops it up.
            if(!typeof(ReactionEffectStayRound).IsAssignableFrom(lastState.Reaction.effect.GetType()) || reactionsOptions.Count == 0){
                ChooseOptions();
            }
        } else {
            ChooseOptions();
        }

        // Reset temporal buffs
        for (int i = 0; i < reactionsOptions.Count; i++) {
            // Runs after drawing, so newly dealt cards are reset as well.
            reactionsOptions[i].ClearTemporalBuffs();
        }
        
        // Apply some effects.
        if(lastState != null && lastState.Reaction.effect != null && (
            lastState.Reaction.effect.liveTime == ReactionEffectLiveTime.Hand
            || lastState.Reaction.effect.liveTime == ReactionEffectLiveTime.NextRoundBuff)) {
            // Applied after the reset above, so the reset in this call cannot undo what the effect
            // sets for the new round.
            lastState.Reaction.effect.ApplyEffect();
        }

        // Event to notify loaded state
        OnReactionsOptionsLoaded?.Invoke(reactionsOptions);
    }

    private void LoadInfo() {
        
        // A change of event type, for example Start to Mid, empties the hand so ChooseOptions
        // deals a full hand from the new deck. Within the same type, the hand carries over and is
        // only topped up.
        if(reactionEvent.reactionType != lastReactionType) {
            reactionsOptions.Clear();
            lastReactionType = reactionEvent.reactionType;
        }
        
        this.ShuffleReactions();
        foreach (ReactionInfo info in reactsInfoAll) {
            Reaction reaction = info.reaction;
            info.score = ParametersScoreController.GetBaseScore(reaction, reactionEvent.emojies);
            // valid requires both that the reaction lists the current screenplay and that it
            // matches the event's type.
            info.valid = (reaction.screenplaysValid.Contains(screenplay) &&
                reaction.reactionType == reactionEvent.reactionType);
        }
    }

    private void AddCardsToStartReacts(List<ReactionInfo> toAdd) {
        // Math
        if(toAdd.Count > 0) {
            // Integer division sets the width of each slot. With 4 cards in the list and 2 to add,
            // spaceBetween is 2: card 0 goes at index 0 or 1, and card 1 at index 3 or 4. The +i
            // term skips over the cards already inserted. When toAdd outnumbers the list,
            // spaceBetween is 0 and Range(first, first) returns first, so the cards go at 0, 1, 2
            // and so on.
            int spaceBetween = reactsInfoStart.Count / toAdd.Count;
            Debug.Log("AddCardsToStartReacts :: (reactsInfoMid, toAdd, spaceBetween) = (" + reactsInfoStart.Count + ", " + toAdd.Count + ", " + spaceBetween + ")");
            for (int i = 0; i < toAdd.Count; i++) {
                int first = i + (i * spaceBetween);
                int last = first + spaceBetween;
                int indexToAdd = UnityEngine.Random.Range(first, last);
                Debug.Log("AddCardsToStartReacts :: (start, end, indexToAdd) = (" + first + ", " + last + ", " + indexToAdd + ")");
                reactsInfoStart.Insert( indexToAdd, toAdd[i] );
            }
        }
    }

    private void AddCardsToMidReacts(List<ReactionInfo> toAdd) {
        // Math
        if(toAdd.Count > 0) {
            // Same slot arithmetic as AddCardsToStartReacts, applied to the mid deck.
            int spaceBetween = reactsInfoMid.Count / toAdd.Count;
            Debug.Log("AddCardsToMidReacts :: (reactsInfoMid, toAdd, spaceBetween) = (" + reactsInfoMid.Count + ", " + toAdd.Count + ", " + spaceBetween + ")");
            for (int i = 0; i < toAdd.Count; i++) {
                int first = i + (i * spaceBetween);
                int last = first + spaceBetween;
                int indexToAdd = UnityEngine.Random.Range(first, last);
                Debug.Log("AddCardsToMidReacts :: (start, end, indexToAdd) = (" + first + ", " + last + ", " + indexToAdd + ")");
                reactsInfoMid.Insert( indexToAdd, toAdd[i] );
            }
        }
    }

    private void AddCardsToEndReacts(List<ReactionInfo> toAdd) {
        // Math
        if(toAdd.Count > 0) {
            // Same slot arithmetic as AddCardsToStartReacts, applied to the end deck.
            int spaceBetween = reactsInfoEnd.Count / toAdd.Count;
            Debug.Log("AddCardsToEndReacts :: (reactsInfoMid, toAdd, spaceBetween) = (" + reactsInfoEnd.Count + ", " + toAdd.Count + ", " + spaceBetween + ")");
            for (int i = 0; i < toAdd.Count; i++) {
                int first = i + (i * spaceBetween);
                int last = first + spaceBetween;
                int indexToAdd = UnityEngine.Random.Range(first, last);
                Debug.Log("AddCardsToEndReacts :: (start, end, indexToAdd) = (" + first + ", " + last + ", " + indexToAdd + ")");
                reactsInfoEnd.Insert( indexToAdd, toAdd[i] );
            }
        }
    }

    private void ChooseOptions() {
        // Check if its first or last step which have all options
        if(reactionEvent.reactionType == ReactionType.Start || reactionEvent.reactionType == ReactionType.End){
                // Start and End hands fill up to StartAndEndNumberOfCards from the database,
                // counting from the current hand size. A null draw still uses up an iteration, so
                // the hand can end up short.
                for (int i = reactionsOptions.Count; i < ManagerSingleton<DataManager>.get.db.GameBalance.StartAndEndNumberOfCards.value; i++) {
                    ReactionInfo sel = GetReaction(reactionEvent.reactionType);
                    if (sel != null) {
                        this.AddReactionStateToHand( new ReactionState( sel) );
                    }
                }
        } else {
            // Mid hands fill up to maxReactions. With 5 as the hand size and 3 cards held, two
            // draws are made.
            for (int i = reactionsOptions.Count; i < maxReactions; i++) {
                ReactionInfo sel = GetReaction(reactionEvent.reactionType);
                if (sel != null) {
                    this.AddReactionStateToHand( new ReactionState( sel) );
                }
            }
        }
    }

    /// <summary>
    /// Sets the bypass flag before the guard, so if the guard fails the flag stays set for the next
    /// draw. It is cleared only when no reaction of the tier is available.
    /// </summary>
    public void InsertReactionMidDeckBegin(ReactionTier tier) {
        allowNextCardNoUnlocked = true;
        // Acts only while the hand holds Mid cards, the deck is not empty, and the top card is not
        // already of the requested tier.
        if (this.reactionsOptions.Count > 0 && this.reactionsOptions[0].Reaction.reactionType == ReactionType.Mid && this.reactsInfoMid.Count > 0 && this.reactsInfoMid[0].reaction.reactionTier.tier != tier) {
            List<Reaction> available = GetAvailableReactionsOfTier(tier);
            if (available.Count > 0) {
                available.Shuffle();
                Reaction r = available[0];
                // Any deck copy of the chosen reaction is removed before it is put on top, so it
                // cannot be drawn twice.
                this.reactsInfoMid.RemoveAll(x => (x.reaction == r));
                this.reactsInfoMid.Insert(0, new ReactionInfo(r));
            } else {
                allowNextCardNoUnlocked = false;
            }
        }
    }

    public void ChangeUsedCard(ReactionTier tier) {
        if (this.reactionsOptions.Count > 0 && this.reactionsOptions[0].Reaction.reactionType == ReactionType.Mid ) {
            List<Reaction> available = GetAvailableReactionsOfTier(tier);
            if (available.Count > 0) {
                // The card replaced is the last one in the hand, not the one that was selected.
                // For example, after selecting B from [A,B,C,D] the hand is [A,C,D] with index 1;
                // r is inserted to give [A,r,C,D], then D is removed, leaving [A,r,C] with D on
                // top of the mid deck.
                ReactionState old = reactionsOptions[reactionsOptions.Count-1];
                available.Shuffle();
                Reaction r = available[0];
                this.reactsInfoMid.RemoveAll(x => (x.reaction == r));
                this.reactsInfoMid.Insert(0, new ReactionInfo(old.Reaction));
                this.AddReactionStateToHand( new ReactionState(new ReactionInfo(r)), this.lastReactionHandSelectedIndex );
                reactionsOptions.Remove(old);
            }
        }
    }
    
    private void AddReactionStateToHand(ReactionState state, int index = -1) {
        // Out-of-range indexes, including the default -1, fall through to an append.
        bool isInsert = index >= 0 && index < this.reactionsOptions.Count;
        if (isInsert) {
            this.reactionsOptions.Insert(index, state);
        } else {
            this.reactionsOptions.Add(state);
        }
        this.lastReactionAddedToHand = isInsert ? index : this.reactionsOptions.Count - 1;

        // ActiveBuff effects fire at the moment the card enters the hand, whichever method put it
        // there.
        if(state.Reaction.effect != null && state.Reaction.effect.liveTime == ReactionEffectLiveTime.ActiveBuff) {
            state.Reaction.effect.ApplyEffect();
        }
    }

    public void BuffAllCardsOneRound(int amount) {
        for (int i = 0; i < this.reactionsOptions.Count; i++) {
            reactionsOptions[i].BuffAmount(amount, true);
        }
    }

    public void BuffRandomCard(int amount) {
        // Integer Random.Range excludes the max, so a 3-card hand picks index 0, 1 or 2.
        this.reactionsOptions[UnityEngine.Random.Range(0, this.reactionsOptions.Count)].BuffAmount(amount, false);
    }

    public void ApplyNegativeModifierOnLastStateAdded(float modifier) {
        // The stored index is a position, so it refers to whichever card occupies that slot now.
        this.reactionsOptions[this.lastReactionAddedToHand].negativeModifier = modifier;
    }

    public void UpgradeHandTier(ReactionTier current, ReactionTier next) {
        // Like the other effect methods, this acts only on a Mid hand, judged by its first card.
        if (this.reactionsOptions.Count > 0 && this.reactionsOptions[0].Reaction.reactionType == ReactionType.Mid){
            List<int> indexes = new List<int>();
            for (int i = 0; i < this.reactionsOptions.Count; i++) {
                if (this.reactionsOptions[i].Reaction.reactionTier.tier == current) {
                    indexes.Add(i);
                }
            }

            if (indexes.Count > 0) {
                // Candidates come first from the used pile; the deck is drawn on only for the
                // shortfall.
                List<Reaction> availableNext = this.GetUsedReactionsOfTier(next);
                if (availableNext.Count < indexes.Count) {
                    List<Reaction> deckReactions = this.GetAvailableReactionsOfTierInDeck(next);
                    deckReactions.Shuffle();
                    // Takes the smaller of the cards still needed and the cards the deck has. For
                    // example, 3 cards to upgrade with 1 used candidate and 5 in the deck takes 2
                    // from the deck.
                    int amount = (indexes.Count - availableNext.Count > deckReactions.Count) ? deckReactions.Count : indexes.Count - availableNext.Count;
                    availableNext.AddRange(deckReactions.GetRange(0, amount));
                }

                if (availableNext.Count > 0) {
                    // Each replacement is inserted at the old card's index, which pushes the old
                    // card one slot right, and the old card is then removed by reference. The
                    // positions stored in the later indexes therefore stay correct.
                    for (int i = 0; i < indexes.Count && i < availableNext.Count; i++) {
                        ReactionState rs = this.reactionsOptions[indexes[i]];
                        // The chosen reaction is removed from the mid deck so it cannot be dealt
                        // again while in hand.
                        this.reactsInfoMid.RemoveAll(x => (x.reaction == availableNext[i]));
                        this.AddReactionStateToHand( new ReactionState(new ReactionInfo(availableNext[i]) ), indexes[i] );
                        reactionsOptions.Remove(rs);
                        reactionsUsed.Add(rs);
                    }
                }
            }
        }
    }

    private List<Reaction> GetAvailableReactionsOfTier(ReactionTier tier) {
        List<Reaction> available = new List<Reaction>();
        // Draws from the database's unlocked reactions for this screenplay rather than from the
        // decks, so cards already dealt can come back unless they are in the hand or the used
        // pile.
        List<Reaction> reactions = ManagerSingleton<DataManager>.get.db.ReactionUnlocked.GetAllReactions(this.screenplay);
        for (int i = 0; i < reactions.Count; i++) {
            if (reactions[i].reactionType == ReactionType.Mid && reactions[i].reactionTier.tier == tier) {
                if (!this.reactionsOptions.Exists(x => (x.Reaction == reactions[i]))) {
                    if (!this.reactionsUsed.Exists(x => (x.Reaction == reactions[i]))){
                        available.Add(reactions[i]);
                    }
                }
            }
        }
        return available;
    }

    private List<Reaction> GetUsedReactionsOfTier(ReactionTier tier) {
        List<Reaction> available = new List<Reaction>();
        // Returns Mid reactions of the tier from the used pile in play order, one entry per used
        // state.
        foreach (ReactionState rs in this.reactionsUsed) {
            if (rs.Reaction.reactionTier.tier == tier && rs.Reaction.reactionType == ReactionType.Mid) {
                available.Add(rs.Reaction);
            }
        }
        return available;
    }

    private List<Reaction> GetAvailableReactionsOfTierInDeck(ReactionTier tier) {
        List<Reaction> available = new List<Reaction>();
        // Scans only the mid deck, so cards in the hand or the used pile are not included.
        foreach (ReactionInfo ri in this.reactsInfoMid) {
            if (ri.reaction.reactionTier.tier == tier) {
                available.Add(ri.reaction);
            }
        }
        return available;
    }

    private ReactionInfo GetReaction(ReactionType reactionType) {
        List<ReactionInfo> reactions = null;
        if (reactionType == ReactionType.Start) {
            reactions = reactsInfoStart;
        } else if(reactionType == ReactionType.Mid) {
            reactions = reactsInfoMid;
        } else if (reactionType == ReactionType.End) {
            reactions = reactsInfoEnd;
        }

        ReactionInfo info = null;
        // The loop stops at the first card that passes both the validity check (or the bypass
        // flag) and CheckNoInOptions against the current hand.
        for (int i = 0; i < reactions.Count && info == null; i++) {
            if(allowNextCardNoUnlocked || reactions[i].IsValidUnlocked(true)) {
                if (reactions[i].CheckNoInOptions( this.reactionsOptions )){
                    info = reactions[i];
                }
            }
        }

        if (info != null) {
            // The drawn card is removed from its deck, which is why decks shrink from the front
            // over a match.
            reactions.Remove(info);
        } else if(reactionType == ReactionType.Mid){
            RegenerateReactsInfoMidDeck();
            // The recursion happens only if a candidate already exists after the rebuild, so the
            // nested call finds it in its loop and goes at most one level deep. Start and End
            // decks are never rebuilt and just return null.
            if (reactions.Exists(x => (allowNextCardNoUnlocked || x.IsValidUnlocked(true)) && x.CheckNoInOptions( this.reactionsOptions ))) {
                return GetReaction(reactionType);
            }
        }

        // Reached after every draw that does not recurse, so the bypass flag covers one draw at
        // most.
        allowNextCardNoUnlocked = false;
        return info;
    }
}
