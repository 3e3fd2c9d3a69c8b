/*
 * Binds one skill branch onto a fixed array of buttons: button i gets skill i, buttons without a
 * skill are hidden, and the show and hide callbacks pass through to each button.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;
using TMPro;

namespace MelroTia.UI
{
	public class UIUTubeTalentsPanelTreePanel : MonoBehaviour
	{
		[SerializeField]
		UIUTubeTalentsPanelTreePanelButton[] m_talentButton;

		int m_setupCount;

		public void Setup(List<DB.Skills> skills, Action<DB.Skills, Vector3, Vector3 > showSkill, Action hideSkill) {
			// With 3 skills and 5 buttons this is 3, so Unsetup reaches only the bound buttons and
			// buttons 3 and 4 are deactivated.
			m_setupCount = Math.Min(skills.Count, m_talentButton.Length);
			for (int i = 0; i < m_talentButton.Length; i++) {
				if (i < skills.Count) {
					m_talentButton[i].Setup(skills[i], showSkill, hideSkill);
				}
				else {
					m_talentButton[i].gameObject.SetActive(false);
				}
			}
		}

		public void SelectFirstSkill(UIScreen UIScreen) {
            UIScreen.SetFirstSelected(m_talentButton[0].gameObject);
        }

		public void Unsetup() {
			for (int i = 0; i < m_setupCount; i++) {
				m_talentButton[i].Unsetup();
			}
			m_setupCount = 0;

			
		}
	} 

}
