/*
 * Fills an info row for one Youtuber record. The icon comes from the story NPC with that ID or,
 * failing that, the talent NPC, and is hidden if neither exists or has no icon. With an Unknown
 * relation, the name and location show a placeholder string and the icon is tinted. Otherwise the
 * name is localized and the location comes from the story NPC's current scene. The relationship
 * icon is always set, and the Youtuber badge appears only when the record is a Youtuber and the
 * relation is known.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UITemplateInfoNPC : MonoBehaviour
    {
        private DB.Youtuber youtuber;

        [SerializeField] private Image m_image = null;
        [SerializeField] private Image m_relationshipImage = null;
        [SerializeField] private Image m_isYoutuberImage = null;
        [SerializeField] private TextMeshProUGUI m_name = null;
        [SerializeField] private TextMeshProUGUI m_location = null;

        [SerializeField] private Color32 m_normalColor = new Color32(255, 255, 255, 255);
        /// <summary>
        /// Applied to the icon when the relation level is Unknown.
        /// </summary>
        [SerializeField] private Color32 m_unknownColor = new Color32(0, 0, 0, 220);
        /// <summary>
        /// Placeholder text shown for the name and location when the relation level is Unknown.
        /// </summary>
        [SerializeField] private string m_unknownDataString = "";

        public void Init(DB.Youtuber _youtuber)
        {
            this.youtuber = _youtuber;

            StoryNPCController storyNPCController = NPCManager.get.GetStoryNPCByID(youtuber.id);
            TalentNPCController talenttNPCController = NPCManager.get.GetTalentNPCByID(youtuber.id);
            if (storyNPCController != null || talenttNPCController != null)
            {
                // A story NPC takes precedence over a talent NPC that has the same ID.
                Sprite hasNPCIcon = storyNPCController != null ? storyNPCController.npcIcon : talenttNPCController.npcIcon;
                if (hasNPCIcon != null)
                {
                    m_image.sprite = hasNPCIcon;
                    m_image.enabled = true;
                }
                else
                {
                    m_image.enabled = false;
                }
            }
            else
            {
                m_image.enabled = false;
            }

            if (youtuber.relation_level == SocialRelationLevel.Unknown)
            {
                m_name.text = m_unknownDataString;
                m_image.color = m_unknownColor;
                m_location.text = m_unknownDataString;
            }
            else
            {
                m_name.text = LocaleManager.getLiteral(youtuber.name);
                m_image.color = m_normalColor;
                // The location comes only from story NPCs. A record with only a talent NPC shows
                // the unknown-location text.
                StoryNPCController npc = NPCManager.get.GetStoryNPCByID(youtuber.id);
                if (npc == null)
                {
                    m_location.text = LocaleManager.getLiteral("_ui_npc_location_unknown");
                }
                else
                {
                    SceneType _sceneType = npc.Walk.GetScene();
                    // SceneType.None means the NPC is in no scene and gets the unknown-location
                    // text. Any other scene shows its localized name.
                    if (_sceneType == SceneType.None)
                    {
                        m_location.text = LocaleManager.getLiteral("_ui_npc_location_unknown");
                    }
                    else
                    {
                        DB.Scene scene = DataManager.get.db.Scene.GetByID(_sceneType);
                        m_location.text = LocaleManager.getLiteral(scene.locale_name);
                    }
                }
            }

            m_relationshipImage.sprite = IconsManager.get.GetSocialRelationsIcon(youtuber.relation_level);
            m_isYoutuberImage.gameObject.SetActive(youtuber.is_youtuber && youtuber.relation_level != SocialRelationLevel.Unknown);
        }
    }
}
