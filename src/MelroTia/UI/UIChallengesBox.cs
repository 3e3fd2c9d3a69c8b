/*
 * Shows one challenge card: title, description, progress, reward and a type color and icon when
 * the logic is a ChallengeLogic. It keeps the focus, discard and new-challenge callbacks from
 * UIChallengesPanel. Discarding pauses input and plays a swap animation. ShowInfoNewChallenge
 * swaps in the next challenge, and OnEndDiscardAnimation restores input and focus.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;


namespace MelroTia.UI
{
    public class UIChallengesBox : MonoBehaviour
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI description;
        public TextMeshProUGUI tubiTicketsReward;
        public TextMeshProUGUI progress;

        private DB.CurrentChallenges challenge;
        private MissionLogic logic;
        [SerializeField]
        private Image iconColor;
        [SerializeField]
        private Image iconBorderColor;
        [SerializeField]
        private Image topColor;

        public GameObject completedBox;
        public UIButtonBase button;
        public Animator boxAnimator;
        [SerializeField]
        private UIButtonBase deleteChallengeButton_keyboard;

        private UnityAction onGetNewChallenge;
        private UnityAction _onDiscard;
        private UIChallengesPanel parent;

        /// <summary>
        /// Can be called again on the same box when a challenge is replaced. onEnter listeners are
        /// replaced rather than added, so focus callbacks don't pile up.
        /// </summary>
        public void Initialize(MissionLogic _logic, DB.CurrentChallenges _challenge, UIChallengesPanel _parent, UnityAction onFocus, UnityAction onDiscard, UnityAction _onGetNewChallenge, bool activateTrash)
        {
            challenge = _challenge;
            this.logic = _logic;
            this.parent = _parent;



            if (typeof(ChallengeLogic).IsAssignableFrom(logic.GetType()))
            {
                tubiTicketsReward.text = LocaleManager.formatMoney((logic as ChallengeLogic).GetTubiTicketsReward());
                var typeRow = ManagerSingleton<DataManager>.instance.db.ChallengeTypes.GetByID((logic as ChallengeLogic).channelType);
                if(typeRow != null)
                {
                    Color result;
                    ColorUtility.TryParseHtmlString(typeRow.hex_color, out result);
                    topColor.color = result;
                    iconBorderColor.color = result;
                    iconColor.sprite = ManagerSingleton<IconsManager>.instance.GetChallengeTypeSprite(typeRow.icon_name);
                }          
            }
            title.text = logic.GetTitle();
            description.text = logic.GetDescription();
            // Progress is stored as a fraction of the goal and truncated. For example, 0.5 of a
            // goal of 7 shows "3/7".
            progress.text = ((int)(logic.missionState.progress * logic.GetGoal())).ToString() + "/" + logic.GetGoal().ToString();
            completedBox.SetActive(challenge.is_completed);
            if (onFocus != null)
            { 
                button.onEnter.RemoveAllListeners();
                button.onEnter.AddListener(onFocus);
            }
            // A null callback keeps the one already stored, so a re-initialization without one
            // doesn't drop it.
            if (_onGetNewChallenge != null)
            { 
                onGetNewChallenge = _onGetNewChallenge;
            }

            // The trash button is shown only when no controller is active, and then only as
            // activateTrash says.
            if (deleteChallengeButton_keyboard != null && !ManagerSingleton<InputManager>.instance.ControllerActive)
            {
                deleteChallengeButton_keyboard.gameObject.SetActive(activateTrash);
            }

            _onDiscard = onDiscard;



        }

        /// <summary>
        /// Rebinds the stored discard callback, clearing earlier listeners, so one click triggers
        /// only the current challenge's discard.
        /// </summary>
        public void EnableDeleteButton()
        {
            if (ManagerSingleton<InputManager>.instance != null 
                && !ManagerSingleton<InputManager>.instance.ControllerActive 
                && deleteChallengeButton_keyboard != null)
            {
                deleteChallengeButton_keyboard.gameObject.SetActive(true);
                deleteChallengeButton_keyboard.onClick.RemoveAllListeners();

                if (_onDiscard != null)
                {
                    deleteChallengeButton_keyboard.onClick.AddListener(_onDiscard);
                }

            }
        }

        /// <summary>
        /// Pauses input, which OnEndDiscardAnimation restores, so the two must run as a pair. The
        /// challenge is marked closed before the swap animation plays.
        /// </summary>
        public void DiscardChallenge()
        {
            ManagerSingleton<InputManager>.instance.PauseInputs();
            challenge.is_closed = true;
            boxAnimator.SetBool("swap", true);
            deleteChallengeButton_keyboard.gameObject.SetActive(false);

        }

        /// <summary>
        /// Runs the replacement callback, which re-initializes this box with a new challenge, then
        /// clears the swap flag.
        /// </summary>
        public void ShowInfoNewChallenge()
        {
            if (onGetNewChallenge != null) onGetNewChallenge();
            boxAnimator.SetBool("swap", false);

        }

        public void OnEndDiscardAnimation()
        {
            ManagerSingleton<InputManager>.instance.RestoreInputs();
            parent.parentScreen.SetFirstSelected(button.gameObject, true);

        }

        /// <summary>
        /// Recomputes the reward label through the ChallengeLogic reward, as Initialize does. The
        /// panel calls it for every box when it is shown again.
        /// </summary>
        public void UpdateRewardText()
        {
            tubiTicketsReward.text = LocaleManager.formatMoney((logic as ChallengeLogic).GetTubiTicketsReward());
        }

    }
}
