/*
 * Builds the friends list screen: one box per visible contact, with the first such box selected at
 * start. Focusing any box refreshes the profile panel, the character image and the gift panel for
 * that contact. Contacts other than Kathia appear once relation_level reaches
 * min_level_visibility. Kathia appears only when the variable first_talk_to_katzia equals 1.
 */
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIFriendsList : UIScreen
    {
        [Header("Scroll View")]
        [SerializeField]
        private Transform m_anchorFriendsList;
        [SerializeField]
        private UIFriendsListBox m_friendBox;

        [Header("NPC Image")]
        [SerializeField]
        private UICharacterRawImage m_charImage;

        [Header("Information Panels")]
        [SerializeField]
        private UIFriendsListProfilePanel m_profilePanel;
        [SerializeField]
        private Animator m_contentAnim;

        [Header("Gift Panel")]
        [SerializeField]
        private UIFriendsListLikesPanel m_GiftPanel;

        [Header("Shortcuts")]
        [SerializeField]
        private UICommonShortcuts m_shortcuts;

        [Header("Data")]
        [SerializeField]
        private UIFriendListData m_data;

        private int currentTabIndex = 0;

        private void Start()
        {
            // Only a non-Kathia box can be the first selected one.
            bool first = true;
            foreach (DB.Youtuber yt in m_data.contacts)
            {
                if (yt.id != YoutuberID.Kathia && yt.relation_level >= yt.min_level_visibility)
                {
                    UIFriendsListBox newBox = CreateBox(yt);
                    if (first)
                    {
                        SetFirstSelected(newBox.gameObject);
                        YoutuberSelected(newBox);
                        first = false;
                    }
                }
                else if(yt.id == YoutuberID.Kathia && ManagerSingleton<DataManager>.instance.db.Variable.GetVariable("first_talk_to_katzia",0) == 1)
                {
                    CreateBox(yt);
                }
            }
            Shortcuts();
        }

        /// <summary>
        /// Clears the box button's onEnter listeners before adding this one, so entering the box
        /// selects only its own contact.
        /// </summary>
        UIFriendsListBox CreateBox(Youtuber yt)
        {
            UIFriendsListBox newBox = Instantiate(m_friendBox, m_anchorFriendsList);
            newBox.Init(yt);
            UIButtonBase button = newBox.GetComponent<UIButtonBase>();
            button.onEnter.RemoveAllListeners();
            button.onEnter.AddListener(() => { YoutuberSelected(newBox); });
            return newBox;
        }

        /// <summary>
        /// Every contact is shown with ESex.Female. For Dimitri, _ForceSolid is set to 1 when the
        /// relation is Unknown and to 0 otherwise. Any contact with an Unknown relation is drawn
        /// tinted.
        /// </summary>
        void YoutuberSelected(UIFriendsListBox youtuberBox)
        {
            m_contentAnim.SetTrigger("show");

            m_profilePanel.Init(youtuberBox.youtuber);

            m_charImage.Init(youtuberBox.youtuber.id, ESex.Female, false, true);
            m_charImage.SetFullBody();

            if(youtuberBox.youtuber.id == YoutuberID.Dimitri)
            {
                GameObject go = m_charImage.GetInstantiatedCharacter(youtuberBox.youtuber.id);

                if (go != null)
                {
                    CharacterModifySkin skin = go.GetComponent<CharacterModifySkin>();
                    int forceSolid = youtuberBox.youtuber.relation_level == SocialRelationLevel.Unknown ? 1 : 0;

                    if (skin != null)
                        skin.ModifySkin("_ForceSolid", forceSolid);
                }
            }

            m_charImage.TintCharacter(youtuberBox.youtuber.relation_level == SocialRelationLevel.Unknown);

            m_GiftPanel.Init(youtuberBox.youtuber); 
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// The back shortcut's callback cancels only when no controller is active.
        /// </summary>
        private void Shortcuts()
        {
            m_shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", () =>
            {
                if (InputManager.instance != null && !InputManager.instance.ControllerActive)
                {
                    OnDoCancelAction();
                }
            });
        }

        private void OnClickBack()
        {
            // Calls OnCancel with an empty default context.
            OnCancel(new UnityEngine.InputSystem.InputAction.CallbackContext());
        }
    }
}
