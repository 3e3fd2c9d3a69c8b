/*
 * Drives one selectable reaction card: it fills the card from a ReactionState, raises it on focus
 * and lowers it on focus loss, and plays either a selected or a not-selected DOTween sequence once
 * a choice is made. Setup must come first and leaves the card at zero scale. SetPos must follow
 * once the card sits in its resting place, because it records that pose, restores full scale and
 * builds the focus sequences. A selection ends through OnSelectedCompleted and ProcessCard, which
 * report to onSelectedEnded. When no controller is active, a static field tracks the single raised
 * card, so raising another card lowers the previous one.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MelroTia;
using MelroTia.UI;

public class UIReaction : MonoBehaviour
{
    public ReactionState ReactionState { get; private set; }
    [SerializeField] private Transform selectedPos;
    [SerializeField] private Transform noSelectedPos;
    [SerializeField] private Image icon;
    [SerializeField] private Image background;
    [SerializeField] private TextMeshProUGUI name;
    [SerializeField] private UIButtonBase bttn;
    [SerializeField] private UICommonTrendingPanelTrend trendTrend;
    [SerializeField] private GameObject effectRoot;
    [SerializeField] private GameObject anyBuffRoot;
    [SerializeField] private PlaySound playSound;

    [SerializeField] private GameObject posEffect;
    [SerializeField] private GameObject posBuffEffect;
    [SerializeField] private UnityEngine.Rendering.SortingGroup particleOrderGroup;

    [SerializeField] private GameObject hoverEffect;

    private Vector3 pos;
    private Quaternion rot;
    private Sequence selectedSequence, noSelectedSequence, showSequence, hideSequence;
    private int order = 0;
    /// <summary>
    /// The card currently raised when no controller is active; it is shared by all cards so that
    /// only one stays up at a time.
    /// </summary>
    private static UIReaction UIReactionUp_keyboard;
    /// <summary>
    /// Set while this card is raised in non-controller mode, so repeated focus does not restart the
    /// show sequence.
    /// </summary>
    private bool isUp_keyboard;
    private bool hasAnyBuff = false;
    private bool hasEffect = false;
    private static float HEIGHT_ON_FOCUS = 1.5f;
    private static float TIME_TO_FOCUS = 0.3f;
    private static float TIME_TO_SELECT = 0.3f;
    private static float TIME_HOLD_CARD = 0.4f;

    private event Action<ReactionState> onSelectedEnded;
    private event Action<ReactionState> onFocus;
    private event Action<UIReaction> onSelected;

    public void Setup(ReactionState reactionState, Action<UIReaction> onSelected, Action<ReactionState> onSelectedEnded, Action<ReactionState> onFocus, int order, Action onNoSelectedCompletedTween) {
        bttn.enabled = true;
        StopSequences();
        this.ReactionState = reactionState;
        this.onSelectedEnded = onSelectedEnded;
        this.onSelected = onSelected;
        this.onFocus = onFocus;
        this.order = order;
        // Zero scale keeps the card invisible until SetPos gives it full size.
        transform.localScale = Vector3.zero;

        name.text = reactionState.Reaction.reactionName.locale;
        icon.sprite = reactionState.Reaction.icon;
        background.sprite = ManagerSingleton<IconsManager>.get.GetCardFrameIcons(reactionState.Reaction.reactionTier.tier);
        
        this.gameObject.SetActive(true);
        transform.SetSiblingIndex(order);

        // Canvas order follows the card's slot, and the particles sit one below it so they draw
        // behind the card.
        GetComponent<Canvas>().sortingOrder = order;

        if (particleOrderGroup != null) {
            particleOrderGroup.sortingOrder = order-1;
        }

        // The sequences are built paused and with auto-kill off, so they can be restarted for
        // every selection; the old ones are killed first so that running Setup again leaves no
        // stale tweens.
        selectedSequence?.Kill();
        noSelectedSequence?.Kill();
        selectedSequence = DOTween.Sequence();
        // Selected timeline: move to selectedPos in 0.3 s, shrink to zero while rotating for
        // another 0.3 s, then hold for 0.4 s, so OnSelectedCompleted runs about 1 s after Restart.
        selectedSequence.Append(transform.DOMove(selectedPos.position, TIME_TO_SELECT))
                        .Append(transform.DOScale(Vector3.zero, TIME_TO_SELECT))
                        .Join(transform.DORotateQuaternion(selectedPos.rotation, TIME_TO_SELECT))
                        .AppendInterval(TIME_HOLD_CARD)
                        .OnComplete(() => OnSelectedCompleted())
                        .SetAutoKill(false)
                        .Pause();

        noSelectedSequence = DOTween.Sequence();
        // Not-selected timeline: move, punch and rotate together for 0.3 s, then hold for 0.4 s,
        // so onNoSelectedCompletedTween runs at 0.7 s.
        noSelectedSequence.Append(transform.DOMove(noSelectedPos.position, TIME_TO_SELECT))
                            .Join(transform.DOPunchScale(Vector3.one * 1.05f, TIME_TO_SELECT, 1, 0.3f))
                            .Join(transform.DORotateQuaternion(noSelectedPos.rotation, TIME_TO_SELECT))
                            .AppendInterval(TIME_HOLD_CARD)
                            .OnComplete(() => {
                                onNoSelectedCompletedTween?.Invoke();
                            })
                            .SetAutoKill(false)
                            .Pause();

        if (reactionState.Reaction.TrendName != TrendName.None) {
            trendTrend.gameObject.SetActive(true);
            trendTrend.SetTrend(reactionState.Reaction.TrendName, false, -1, true);
        } else {
            trendTrend.gameObject.SetActive(false);
        }

        hasEffect = reactionState.Reaction.effect != null;
        hasAnyBuff = reactionState.hasAnyBuff;
        effectRoot.SetActive(hasEffect);
        // The hover effect is shown only on cards that have no effect.
        hoverEffect.SetActive(!hasEffect);
        anyBuffRoot.SetActive(hasAnyBuff);

        ResetState_keyboard();
    }

    public void Unsetup() {
        StopSequences();
        effectRoot.SetActive(false);
        hoverEffect.SetActive(true);
        this.ReactionState = null;
        this.onSelectedEnded = null;
        this.gameObject.SetActive(false);
        ResetState_keyboard();
    }

    public void SetPos() {
        // The resting pose is captured here, so this must run after the card is positioned;
        // hideSequence returns the card to this pose.
        pos = transform.position;
        rot = transform.rotation;
        transform.localScale = Vector3.one;

        showSequence?.Kill();
        hideSequence?.Kill();
        showSequence = DOTween.Sequence();
        // Focus lifts the card 1.5 units, scales it to 1.1 and straightens its rotation, all over
        // 0.3 s.
        showSequence.Append(transform.DOMove(pos + new Vector3(0, HEIGHT_ON_FOCUS, 0), TIME_TO_FOCUS))
                    .Join(transform.DOScale(Vector3.one * 1.1f, TIME_TO_FOCUS))
                    .Join(transform.DORotateQuaternion(Quaternion.identity, TIME_TO_FOCUS))
                    .SetAutoKill(false)
                    .Pause();

        hideSequence = DOTween.Sequence();
        hideSequence.Append(transform.DOMove(pos, TIME_TO_FOCUS))
                    .Join(transform.DOScale(Vector3.one, TIME_TO_FOCUS))
                    .Join(transform.DORotateQuaternion(rot, TIME_TO_FOCUS))
                    .SetAutoKill(false)
                    .Pause();
    }

    /// <summary>
    /// Only sequences that are playing get killed, and paused ones are kept for reuse. Killing a
    /// running selection also cancels its pending effect activation.
    /// </summary>
    void StopSequences() {
        if (showSequence != null && showSequence.IsPlaying()) {
            showSequence.Kill();
        }

        if (hideSequence != null && hideSequence.IsPlaying()) {
            hideSequence.Kill();
        }

        if (selectedSequence != null && selectedSequence.IsPlaying()) {
            selectedSequence.Kill();
            CancelInvoke("ActivateCardEffects");
        }
    }

    //--For pointers--
    public void OnSelected() {
        if (hideSequence != null && hideSequence.IsPlaying()) {
            hideSequence.Pause();
        }
        if (showSequence != null && showSequence.IsPlaying()) {
            showSequence.Pause();
        }

        // Cancelled before Invoke so that repeated selection leaves one pending activation; the
        // string must match the method name.
        CancelInvoke("ActivateCardEffects");
        selectedSequence.Restart();
        // The effects appear after 0.3 s, when the move to selectedPos finishes.
        Invoke("ActivateCardEffects", TIME_TO_SELECT);

        transform.SetAsLastSibling();

        onSelected(this);

        // Deselects the clicked button in the EventSystem.
        EventSystem.current.SetSelectedGameObject(null);
    }

    //--For mobile--
    public void OnSelectedMobile() {
        this.gameObject.SetActive(true);
        if (hideSequence != null && hideSequence.IsPlaying()) {
            hideSequence.Pause();
        }
        if (showSequence != null && showSequence.IsPlaying()) {
            showSequence.Pause();
        }

        CancelInvoke("ActivateCardEffects");
        selectedSequence.Restart();
        Invoke("ActivateCardEffects", TIME_TO_SELECT);

        transform.SetAsLastSibling();

        onSelected(this);

        EventSystem.current.SetSelectedGameObject(null);
    }

    public void SetResultState() {
        bttn.enabled = false;
    }

    void ActivateCardEffects() {
        posEffect.SetActive(true);
        if (hasEffect || hasAnyBuff) {
            posBuffEffect.SetActive(true);
        }
    }

    void OnSelectedCompleted()
    {
        StartCoroutine(ProcessCard());
        playSound?.PlayUISound("vod_card_click");
    }

    IEnumerator ProcessCard()
    {
        yield return Yielder.Seconds(0.1f, "UIReaction");
        this.onSelectedEnded?.Invoke(this.ReactionState);
    }

    public void OnFocusIn()
    {
        PlaySequence();
    }

    public void PlayNoSelectedSequence()
    {
        noSelectedSequence.Play();
    }


    //--For pointers--
    public void PlaySequence() {
        // Without a controller, this lowers any other raised card and registers this one. It
        // returns early if this card is already up, so the show sequence is not restarted.
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive) 
        {
            if (UIReactionUp_keyboard != null && UIReactionUp_keyboard != this) 
            {
                UIReactionUp_keyboard.StopSequence();
            }

            UIReactionUp_keyboard = this;

            if (isUp_keyboard) 
            {
                return;
            }

            isUp_keyboard = true;
        }
        if (hideSequence != null && hideSequence.IsPlaying()) {
            hideSequence.Pause();
        }

        showSequence.Restart();

        transform.SetAsLastSibling();

        // A raised card's order goes 100 above its slot so it draws over its neighbours;
        // StopSequence restores the slot order.
        GetComponent<Canvas>().sortingOrder = order + 100;

        if (particleOrderGroup != null) {
            particleOrderGroup.sortingOrder = (order + 100)-1;
        }

        onFocus?.Invoke(this.ReactionState);
    }

    //--For mobile--
    public void FocusInMobile() {
        onFocus?.Invoke(this.ReactionState);
    }

    //--For pointers--
    public void OnFocusOut() {
        // Without a controller, focus-out is ignored: the card stays raised until PlaySequence on
        // another card or FocusOutMobile lowers it.
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive) {
            return;
        }
        StopSequence();
    }

    //--For mobile--
    public void FocusOutMobile() {
        StopSequence();
    }

    void StopSequence() {
        // Only the registered card clears the static field, so lowering an older card does not
        // unregister the current one.
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && UIReactionUp_keyboard == this) 
        {
            UIReactionUp_keyboard = null;
        }

        isUp_keyboard = false;

        if (showSequence != null && showSequence.IsPlaying()) {
            showSequence.Pause();
        }

        // SetPos must have run before this, because hideSequence is created there.
        hideSequence.Restart();

        transform.SetSiblingIndex(order);

        GetComponent<Canvas>().sortingOrder = order;
        
        if (particleOrderGroup != null) {
            particleOrderGroup.sortingOrder = order-1;
        }
    }

    /// <summary>
    /// This also clears the shared raised card, even when that card is a different one.
    /// </summary>
    void ResetState_keyboard() {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive) {
            UIReactionUp_keyboard = null;
            isUp_keyboard = false;
        }
    }
}

/// <summary>
/// A serializable slot that shows one emoji with its count. It can be filled from inspector
/// references or through the constructor.
/// </summary>
[Serializable]
public class UIEmojiAmount {
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI amount;
    [SerializeField] private GameObject amountBox;

    public Emoji Emoji { get; private set; }

    public UIEmojiAmount(Image icon, TextMeshProUGUI amount, GameObject amountBox)
    {
        this.icon = icon;
        this.amount = amount;
        this.amountBox = amountBox;
    }

    public void SetEmoji(EmojiAmount emojiAmount) {
        this.Emoji = emojiAmount.emoji;
        // Both the component and its object are re-enabled, because SetResult disables the
        // component and HideEmoji deactivates the object.
        this.icon.enabled = true;
        this.icon.gameObject.SetActive(true);
        this.icon.sprite = emojiAmount.emoji.icon;

        // The count box appears only for amounts above one, so a single emoji shows the bare icon.
        if (emojiAmount.amount > 1) {
            amountBox.gameObject.SetActive(true);
            amount.text = emojiAmount.amount.ToString();
        } else {
            amountBox.gameObject.SetActive(false);
        }
    }

    public void HideEmoji() {
        this.Emoji = null;
        icon.gameObject.SetActive(false);
    }

    /// <summary>
    /// A valid result leaves the slot as it is, while an invalid one hides the icon and count and
    /// drops the emoji.
    /// </summary>
    public void SetResult(bool valid) {
        if (!valid) {
            icon.enabled = false;
            amountBox.gameObject.SetActive(false);
            this.Emoji = null;
        }
    }
}
