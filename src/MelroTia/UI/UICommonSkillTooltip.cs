using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace MelroTia.UI
{

    /// <summary>
    /// TooltipSkill - Handle display of TooltipSkill with specific logic for skills in talent tree
    /// </summary>
    public class UICommonSkillTooltip : UICommonTooltip
    {
        #region PUBLIC_METHODS

        /// <summary>
        /// SetSkill: Display skill inside tooltip
        /// </summary>
        /// <param name="skill">Skill to display</param>
        public void SetSkill(DB.Skills skill)
        {
            TreeTalentState state = skill.State;

            m_title.text = LocaleManager.getLiteral(skill.skill_name);
            m_description.text = LocaleManager.getLiteral(skill.skill_description);

            // Show price if skill can be selected
            if (state == TreeTalentState.Reachable || state == TreeTalentState.Buyable)
            {
                m_price.gameObject.SetActive(true);
                m_price.text = LocaleManager.formatNumber(skill.price);
                m_price.color = state == TreeTalentState.Buyable ? normalColor : redColor;
            }
            else
            {
                m_price.gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
