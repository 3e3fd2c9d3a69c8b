/*
 * Draws a character's relationship: an icon for the current level and two heart rows. The
 * background row runs up to the maximum reachable level, and the filled row runs up to the current
 * level, raised to the minimum. RelationLevelToHearts maps levels to heart counts. Hearts whose
 * index appears in the friendship-quest list get pink sprites; the rest get white ones.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UICommonRelationship : MonoBehaviour
    {
        [SerializeField] private Image              m_relationshipIcon;
        [SerializeField] private GameObject[]       m_relationshipHeartsBG;
        [SerializeField] private GameObject[]       m_relationshipHearts;

        /// <summary>
        /// Hater, Unknown, Acquaintance and any unlisted value give 0 hearts; Buddy through Married
        /// give 1 through 7.
        /// </summary>
        private int RelationLevelToHearts(SocialRelationLevel level)
        {
            switch (level)
            {
                case SocialRelationLevel.Hater:
                case SocialRelationLevel.Unknown:
                case SocialRelationLevel.Acquaintance:
                    return 0;
                case SocialRelationLevel.Buddy:
                    return 1;
                case SocialRelationLevel.Friend:
                    return 2;
                case SocialRelationLevel.GoodFriend:
                    return 3;
                case SocialRelationLevel.BestFriend:
                    return 4;
                case SocialRelationLevel.Lover:
                    return 5;
                case SocialRelationLevel.Mate:
                    return 6;
                case SocialRelationLevel.Married:
                    return 7;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts the NPC's FriendshipQuest heart-scene levels to heart counts; a missing NPC or
        /// component logs an error and returns an empty list, which leaves every heart white.
        /// </summary>
        private System.Collections.Generic.List<int> GetHighlightedLevels(YoutuberID id)
        {
            var npc = NPCManager.get.GetStoryNPCByID(id);
            if (npc == null)
            {
                Debug.LogError("StoryNPCController is null for " + id.ToString());
                return new System.Collections.Generic.List<int>();
            }
            var heartscenes = npc.GetComponent< StoryNPCHeartScenes >();
            if (heartscenes == null)
            {
                Debug.LogError("StoryNPCHeartScenes is null for " + id.ToString());
                return new System.Collections.Generic.List<int>();
            }
            var levels = heartscenes.GetSocialRelationLevels( HeartSceneType.FriendshipQuest );
            var result = new System.Collections.Generic.List<int>();
            foreach(var level in levels)
            {
                result.Add(RelationLevelToHearts(level));
            }
            return result;
        }

        public void Setup(DB.Youtuber youtuber)
        {
            // No valid character: log, hide both rows and leave the icon as it was.
            if (youtuber == null || youtuber.id == YoutuberID.None)
            {
                Debug.LogError("Youtuber cannot be null");
                DeactiveHearts();
                return;
            }

            m_relationshipIcon.sprite = IconsManager.get.GetSocialRelationsIcon(youtuber.relation_level);

            var whiteHearth = IconsManager.get.GetHeartIcon(false, false);
            var whiteHearthHalf = IconsManager.get.GetHeartIcon(false, true);
            var pinkHearth = IconsManager.get.GetHeartIcon(true, false);
            var pinkHearthHalf = IconsManager.get.GetHeartIcon(true, true);

            // Holds heart counts that Contains compares with zero-based indices; e.g. a quest at
            // Friend (2) tints the heart at index 2, the third one.
            var highlightLevels = GetHighlightedLevels(youtuber.id);

            var maxHearts = RelationLevelToHearts(youtuber.max_relationship);
            bool active;
            // E.g. a maximum of GoodFriend gives 3, so indices 0 to 2 are shown and the rest
            // hidden.
            for (int i = 0; i < m_relationshipHeartsBG.Length; i++)
            {
                active = i < maxHearts;
                m_relationshipHeartsBG[i].SetActive(active);
                if(active)
                {
                    Image img = m_relationshipHeartsBG[i].GetComponent<Image>();
                    if( img != null )
                    {
                        img.sprite = highlightLevels.Contains(i) ? pinkHearth : whiteHearth;
                    }
                }
            }

            var minHearts = RelationLevelToHearts(youtuber.min_relationship);

            var currentHearts = RelationLevelToHearts(youtuber.relation_level);
            // E.g. current Acquaintance (0) with minimum Buddy (1) shows one filled heart.
            if (currentHearts < minHearts)
            {
                currentHearts = minHearts; // preset first day level
            }
            // Each row is looped by its own array length, so the two rows may differ in size.
            for (int i = 0; i < m_relationshipHearts.Length; i++)
            {
                active = i < currentHearts;
                m_relationshipHearts[i].SetActive(active);
                if (active)
                {
                    Image img = m_relationshipHearts[i].GetComponent<Image>();
                    if (img != null)
                    {
                        img.sprite = highlightLevels.Contains(i) ? pinkHearthHalf : whiteHearthHalf;
                    }
                }
            }
        }
        
        private void DeactiveHearts()
        {
            for (int i = 0; i < m_relationshipHeartsBG.Length; i++)
            {
                m_relationshipHeartsBG[i].SetActive(false);
            }
            for (int i = 0; i < m_relationshipHearts.Length; i++)
            {
                m_relationshipHearts[i].SetActive(false);
            }
        }
    }
}
