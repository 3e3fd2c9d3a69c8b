/*
 * Fills a contact's profile fields. A null contact or an Unknown relation shows the placeholder
 * string and avatar; otherwise it shows the localized name, status, birthday, profession and NPC
 * avatar. Each field is checked for null so a panel may leave any of them unset. The relationship
 * widget is set up in every case, with a null contact as well.
 */
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIFriendsListProfilePanel : MonoBehaviour
    {
        [HideInInspector]
        public Youtuber youtuber;

        [SerializeField]
        private TextMeshProUGUI m_name;
        [SerializeField]
        private TextMeshProUGUI m_status;
        [SerializeField]
        private TextMeshProUGUI m_anniversary;
        [SerializeField]
        private TextMeshProUGUI m_profession;
        [SerializeField]
        private UICommonRelationship m_relationship;

        [SerializeField]
        private Image m_avatar;
        [SerializeField]
        private string m_unknownDataString;
        [SerializeField]
        private Sprite m_unknownAvatarImage;

        public void Init(Youtuber _youtuber)
        {
            youtuber = _youtuber;

            if (youtuber == null || youtuber.relation_level == SocialRelationLevel.Unknown)
            {
                if (m_name != null)
                {
                    m_name.text = m_unknownDataString;
                }

                if (m_status != null)
                {
                    m_status.text = m_unknownDataString;
                }

                if (m_anniversary != null)
                {
                    m_anniversary.text = m_unknownDataString;
                }

                if (m_profession != null)
                {
                    m_profession.text = m_unknownDataString;
                }

                if (m_avatar != null)
                {
                    m_avatar.sprite = m_unknownAvatarImage;
                    // The image is turned off when no sprite is set.
                    m_avatar.enabled = m_avatar.sprite != null;
                }

            }
            else
            {

                if (m_name != null)
                {
                    m_name.text = LocaleManager.getLiteral(youtuber.name);
                }

                if (m_status != null)
                {
                    // The key is "_ui_common_" plus the lowercased marital status, except that a
                    // Married relation always uses the married key; the contact's sex picks the
                    // gendered form.
                    m_status.text = LocaleManager.getLiteral("_ui_common_" +
                        (youtuber.relation_level == SocialRelationLevel.Married ? MaritalStatus.Married.ToString().ToLower() : youtuber.marital_status.ToString().ToLower()), youtuber.sex);
                }

                if (m_anniversary != null)
                {
                    // Shows the day number, a comma, then the localized season name from
                    // "_common_season_" plus the season.
                    m_anniversary.text = youtuber.birthday_day.ToString() + ", " + LocaleManager.getLiteral("_common_season_" + youtuber.birthday_season.ToString());
                }

                if (m_profession != null)
                {
                    m_profession.text = LocaleManager.getLiteral(youtuber.profession);
                }
                if (m_avatar != null)
                {
                    // The story NPC's icon is used first, the talent NPC's otherwise; with
                    // neither, the unknown avatar is used.
                    StoryNPCController storyNPC = NPCManager.instance.GetStoryNPCByID(youtuber.id);
                    TalentNPCController talentNPC = NPCManager.instance.GetTalentNPCByID(youtuber.id, false);
                    if (storyNPC != null || talentNPC != null)
                    {
                        Sprite sprite = storyNPC != null ? storyNPC.npcIcon : talentNPC.npcIcon;
                        m_avatar.sprite = sprite;
                        m_avatar.enabled = m_avatar.sprite != null;
                    }
                    else
                    {
                        m_avatar.sprite = m_unknownAvatarImage;
                        m_avatar.enabled = m_avatar.sprite != null;
                    }
                }
            }


            if (m_relationship != null)
            {
                m_relationship.Setup(youtuber);
            }
        }
    }
}
