/*
 * Lists the active challenges as UIChallengesBox cards in a stored order, generating the initial
 * challenges first when the ChallengesInitialized variable is still 0. Each box receives closures
 * that capture that box and its challenge state, for collecting, discarding, replacing and
 * focusing. Replacement reuses the same box and keeps its screen_index, so order is kept across
 * swaps. The AlternateButton2 shortcut follows the focused box: "pick" collects and replaces a
 * completed challenge, and otherwise "discard" asks for confirmation.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIChallengesPanel : MonoBehaviour
    {
        [SerializeField]
        public   UIScreen             parentScreen;
        [SerializeField]
        private UICommonShortcuts     shortcuts;
        [SerializeField]
        private UIChallengesBox       challengeBoxPrefab;
        [SerializeField]
        private Transform             BoxesParent;
        [SerializeField]
        private TextMeshProUGUI       tubiTicketsText;
        /// <summary>
        /// Filled in screen order by Initialize and then reused. Boxes are re-initialized in place,
        /// never recreated.
        /// </summary>
        private List<UIChallengesBox> challengeBoxes;
        private UIChallengesBox       lastSelectedBox;
        private bool                  isInitialized;
        /// <summary>
        /// Becomes true once OnStartingInputEnabled runs. Boxes initialized after that show their
        /// trash button.
        /// </summary>
        private bool                  inputsEnabled = false;
        private UIChallenges          parent;

        public void InitSceen(UIChallenges _parent)
        {
            parent = _parent;

            gameObject.SetActive(true);
            UpdateTubiTickets();
            if (ManagerSingleton<DataManager>.instance.db.Variable.GetVariable("ChallengesInitialized", 0) == 0)
                StartCoroutine(WaitChallengesCreation());
            else
                Initialize();

        }

        public void HideScreen()
        {
            ClearShortcuts();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Input is paused while the initial challenges are generated, then restored before the
        /// boxes are built.
        /// </summary>
        private System.Collections.IEnumerator WaitChallengesCreation()
        {
            ManagerSingleton<InputManager>.instance.PauseInputs();
            yield return ManagerSingleton<MissionManager>.instance.GenerateInitialChallenges();
            ManagerSingleton<InputManager>.instance.RestoreInputs();
            Initialize();
        }

        private void Initialize()
        {
            // Boxes are built only on the first call. Later calls only reselect the first box and
            // refresh reward labels.
            if (!isInitialized)
            {
                isInitialized = true;
                challengeBoxes = new List<UIChallengesBox>();
                List<MissionLogic> activeChalenges = ManagerSingleton<MissionManager>.instance.GetActiveChallenges();
                if (activeChalenges.Count > 0)
                {
                    List<DB.CurrentChallenges> challengeList = new List<DB.CurrentChallenges>();
                    for (int i = 0; i < activeChalenges.Count; i++)
                    {
                        challengeList.Add(ManagerSingleton<MissionManager>.instance.GetChallengeState(activeChalenges[i].missionState.id));
                    }

                    // Only the first entry is checked: -1 there means no order has been stored, so
                    // indices follow the active list. Otherwise, the states are sorted by their
                    // saved index.
                    if (challengeList[0].screen_index == -1)
                    {
                        for (int i = 0; i < challengeList.Count; i++)
                        {
                            challengeList[i].screen_index = i;
                        }
                    }
                    else
                    {
                        challengeList.Sort(delegate (DB.CurrentChallenges a, DB.CurrentChallenges b) {
                          return a.screen_index.CompareTo(b.screen_index);
                          });
                    }

                    List<MissionLogic> challengeLogicList = new List<MissionLogic>();
                    // Pairs each sorted state back with its logic through the mission-state id, so
                    // boxes are created in screen order.
                    foreach (var id in challengeList)
                    {
                        for (int i = 0; i < activeChalenges.Count; i++)
                        {
                            if (id.missionstate_id == activeChalenges[i].missionState.id)
                            {
                                challengeLogicList.Add(activeChalenges[i]);
                                break;
                            }
                        }
                    }
                    for (int i = 0; i < challengeLogicList.Count; i++)
                    {
                        UIChallengesBox newBox = Instantiate(challengeBoxPrefab, BoxesParent);
                        challengeBoxes.Add(newBox);
                        DB.CurrentChallenges challenge = ManagerSingleton<MissionManager>.instance.GetChallengeState(challengeLogicList[i].missionState.id);
                        InitializechallengeBox(newBox, challengeLogicList[i], challenge, false);
                    }
                }
            }
            else
            {
                OnStartingInputEnabled();
                UpdateBoxesRewardText();
            }
        }


        private void InitializechallengeBox(UIChallengesBox box, MissionLogic logic, DB.CurrentChallenges challenge, bool updateshortcuts)
        {
            // Collecting closes the challenge, marks it collected and credits the reward when the
            // logic is a ChallengeLogic, then refreshes the ticket count.
            UnityAction OnCollect = delegate {
                challenge.is_closed = true;
                challenge.is_collected = true;
                if (typeof(ChallengeLogic).IsAssignableFrom(logic.GetType()))
                {
                    ManagerSingleton<DataManager>.instance.tubiTicketsManager.AddTubiTickets((logic as ChallengeLogic).GetTubiTicketsReward());
                }
                UpdateTubiTickets();
            };

            UnityAction OnDiscard = delegate {
                challenge.is_closed = true;
                Debug.Log("Challenge Discarded");
            };

            // Finishes the old mission and requests a new one under the same mission_name. It
            // copies screen_index and re-initializes the same box, which builds new closures for
            // the new challenge.
            UnityAction OnGetNewChallenge = delegate {
                ManagerSingleton<MissionManager>.instance.FinishMission(logic, false);
                MissionLogic new_logic = ManagerSingleton<MissionManager>.instance.GetNewChallenge(challenge.mission_name);
                DB.CurrentChallenges new_challenge = ManagerSingleton<MissionManager>.instance.GetChallengeState(new_logic.missionState.id);
                new_challenge.screen_index = challenge.screen_index;
                InitializechallengeBox(box, new_logic, new_challenge, false);
             };

            // Records the box for the cancel path of the discard popup. It selects the button only
            // if it isn't already selected, then rebuilds the shortcut for this challenge.
            UnityAction OnEnter = delegate {
                lastSelectedBox = box;
                if((ManagerSingleton<UIManager>.instance != null)
                    && (ManagerSingleton<UIManager>.instance.EventSystem.currentSelectedGameObject != box.button.gameObject))
                  parentScreen.SetFirstSelected(box.button.gameObject, true);
                UpdateShortcut(challenge.is_completed, box, OnCollect, OnDiscard, OnGetNewChallenge);
            };
            if (updateshortcuts)
            {
                UpdateShortcut(challenge.is_completed, box, OnCollect, OnDiscard, OnGetNewChallenge);
            }
            // The box's own discard action goes through the confirmation popup rather than
            // discarding directly.
            box.Initialize(logic, challenge, this, OnEnter, () => ShowDiscardConfirmation(box, OnDiscard, OnGetNewChallenge), OnGetNewChallenge, inputsEnabled);
        }

        private void UpdateShortcut(bool isChallengeCompleted, UIChallengesBox box, UnityAction OnCollect, UnityAction OnDiscard, UnityAction OnGetNewChallenge)
        {
            // No shortcut changes are made while UI navigation events are turned off.
            if(ManagerSingleton<UIManager>.instance != null && !ManagerSingleton<UIManager>.instance.EventSystem.sendNavigationEvents)
            {
                return;
            }
            shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
            if (isChallengeCompleted)
            {
                // Picking runs collect and then replacement, in that order, so the reward is
                // credited before the box shows a new challenge.
                shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral("_ui_shortcuts_pick"), () =>
                {
                    if(OnCollect != null) OnCollect();
                    if(OnGetNewChallenge != null) OnGetNewChallenge();
                },
                    true
                );
            }
            else
            {
                shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral("_ui_shortcuts_discard"), () =>
                {
                    ShowDiscardConfirmation(box, OnDiscard, OnGetNewChallenge);
                }, true);
            }
        }

        private void ClearShortcuts()
        {
            shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
        }

        private void ShowDiscardConfirmation(UIChallengesBox box, UnityAction OnDiscard, UnityAction OnGetNewChallenge)
        {
            // Ignored once the back shortcut has set exiting.
            if (parent.exiting)
                return;
        
            (ManagerSingleton<UIManager>.instance.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup)
                .Init(PopupType.UIConfirm
                , LocaleManager.getLiteral("_ui_challenges_discard_sure")
                , LocaleManager.getLiteral("_ui_shortcuts_accept")
                , LocaleManager.getLiteral("_ui_shortcuts_cancel")
                , () =>
                {
                    box.DiscardChallenge();
                    // Selection is cleared and the shortcut hidden through a zero-delay delayed
                    // call, after the discard animation has started.
                    StartCoroutine(Utils.DelayedFunction(() =>
                    {
                        parentScreen.SetFirstSelected(null, true);
                        ClearShortcuts();
                    }, 0.0f));
                }
                , () =>
                {
                    // Cancel returns focus to the box that was last entered.
                    parentScreen.SetFirstSelected(lastSelectedBox.button.gameObject, true);
                });
        }

        private void UpdateTubiTickets()
        {
            tubiTicketsText.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.instance.tubiTicketsManager.GetTubiTickets());
        }

        private void UpdateBoxesRewardText()
        {
            for (int i = 0; i < challengeBoxes.Count; ++i)
            {
                challengeBoxes[i].UpdateRewardText();
            }
        }

        public void OnStartingInputEnabled()
        {
            bool isFirstSelected = false; 
            for (int i = 0; i < challengeBoxes.Count; i++)
            {
                // Only the first non-null box is selected, but every box gets its delete button
                // enabled.
                if(challengeBoxes[i] != null && !isFirstSelected)
                {
                    parentScreen.SetFirstSelected(challengeBoxes[i].button.gameObject);
                    isFirstSelected = true;
                }
                challengeBoxes[i].EnableDeleteButton();
                
            }
            inputsEnabled = true;
        }
    }

}
