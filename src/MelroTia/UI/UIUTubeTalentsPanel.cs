/*
 * Drives the talent screen for three skill branches, shows a delayed tooltip for the hovered
 * skill, and refreshes the point count after a purchase. Setup hands each branch panel its skill
 * list plus the shared ShowSkill and HideSkill callbacks. It also subscribes to the progress
 * manager's unlock event and creates the tooltip. Unsetup reverses that wiring. The isInit flag
 * keeps a second Setup from subscribing twice.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;


namespace MelroTia.UI
{
	public class UIUTubeTalentsPanel : MonoBehaviour
	{
		[Header("Info")]
		[SerializeField]
		TextMeshProUGUI m_talentPointsText;
		
		[Header("Public Relations")]
		[SerializeField]
		UIUTubeTalentsPanelTreePanel m_publicRelationsPanel;
		
		[Header("Content Creator")]
		[SerializeField]
		UIUTubeTalentsPanelTreePanel m_contentCreatorPanel;

		[Header("Streamer")]
		[SerializeField]
		UIUTubeTalentsPanelTreePanel m_streamerPanel;

		[Header("Shortcuts")]
		[SerializeField]
		private UICommonShortcuts m_shorcutsPanel;

        [SerializeField]
        UICommonSkillTooltip m_tooltipInfo;

		/// <summary>
		/// Created once from m_tooltipInfo as a child of this panel and reused for every skill; it
		/// stays hidden until a delayed show completes.
		/// </summary>
		UICommonSkillTooltip tooltipInstance;

        ProgressManager progressMan;
		
		bool isInit;

		/// <summary>
		/// Pending delayed-show coroutine: non-null only from ShowSkill until the wait ends, which
		/// lets ShowSkill restart it and HideSkill cancel it.
		/// </summary>
		IEnumerator delayShowSkill;
		/// <summary>
		/// Skill currently displayed in the tooltip; HideSkill clears it and UpdateOnBuySkill
		/// compares against it.
		/// </summary>
		DB.Skills skillShown;

		public void Setup(UIUTube utubeScreen) {
			// Branch wiring, subscription and tooltip creation run once until Unsetup clears
			// isInit; selecting the first skill runs on every call.
			if (!isInit) {
				progressMan = DataManager.get.progress;
                m_publicRelationsPanel.Setup(progressMan.GetSkills(SkillBranch.RRPP), ShowSkill, HideSkill);
                m_contentCreatorPanel.Setup(progressMan.GetSkills(SkillBranch.ContentCreation), ShowSkill, HideSkill);
                m_streamerPanel.Setup(progressMan.GetSkills(SkillBranch.Streamer), ShowSkill, HideSkill);

                m_talentPointsText.text = progressMan.SkillPoints.ToString();

                progressMan.onUnlockSkill += UpdateOnBuySkill;

				if (tooltipInstance == null) {
					tooltipInstance = Instantiate(m_tooltipInfo, transform);
				}
                tooltipInstance.gameObject.SetActive(false);

                isInit = true;
			}
			m_publicRelationsPanel.SelectFirstSkill(utubeScreen);

		}

		public void Unsetup() {
			if (isInit) {
				progressMan.onUnlockSkill -= UpdateOnBuySkill;
				m_publicRelationsPanel.Unsetup();
				m_contentCreatorPanel.Unsetup();
				m_streamerPanel.Unsetup();
				isInit = false;
			}
		}

		void ShowSkill(DB.Skills skill, Vector3 position, Vector3 offset) {
			// A pending show is restarted rather than hidden, so sweeping quickly across buttons
			// only displays the last one once its own wait finishes.
			if (delayShowSkill != null) {
				StopCoroutine(delayShowSkill);
			}
			else {
				HideSkill();
			}

			delayShowSkill = DelayShowSkill(skill, position, offset);
			StartCoroutine(delayShowSkill);


		}

		IEnumerator DelayShowSkill(DB.Skills skill, Vector3 position, Vector3 offset) {
			yield return Yielder.Seconds(0.8f, "UIUTubeTalentsPanel");

			skillShown = skill;
			tooltipInstance.gameObject.SetActive(true);
			tooltipInstance.SetPosition(position, offset);
			tooltipInstance.SetSkill(skill);
			// Clearing the handle here means the next ShowSkill goes through HideSkill first,
			// replacing the visible tooltip.
			delayShowSkill = null;
		}

		void HideSkill() {
			if (delayShowSkill != null) {
				StopCoroutine(delayShowSkill);
				delayShowSkill = null;
			}
			skillShown = null;
			tooltipInstance.gameObject.SetActive(false);
        }

		void UpdateOnBuySkill(SkillId id) {
            m_talentPointsText.text = progressMan.SkillPoints.ToString();
            // Re-applies the skill to the open tooltip only when that skill is the one just
            // unlocked, so its shown state matches.
            if (skillShown != null && skillShown.id == id) {
                tooltipInstance.SetSkill(skillShown);
            }
        }

		

	}
}
