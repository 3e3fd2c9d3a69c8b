/*
 * Controls a single talent-tree button. It colours the icon from the skill's state, unlocks the
 * skill on click when it is buyable, and shows or hides the skill tooltip on select and exit.
 * Setup subscribes UpdateUI to the skill's state-change event and Unsetup removes that
 * subscription. As a result, the icon follows the skill's state while the button is set up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace MelroTia.UI
{
    public class UIUTubeTalentsPanelTreePanelButton : MonoBehaviour
    {
        [SerializeField]
        GameObject m_activeGo;

        [SerializeField]
        RectTransform rectTr;

        [SerializeField]
        Image icon;

        [SerializeField]
        Color lockColor;

        [SerializeField]
        Color reachableColor;

        [SerializeField]
        Color unlockColor;

        /// <summary>
        /// The callbacks and the offset are static, so all buttons share them, and each Setup
        /// overwrites them with its own arguments.
        /// </summary>
        static Action<DB.Skills, Vector3, Vector3> showSkills;

        static Action hideSkills;

        static Vector3 offsetDescr;

        DB.Skills skill;

        public void Setup(DB.Skills skill, Action<DB.Skills, Vector3, Vector3> showSkill, Action hideSkill) {
            showSkills = showSkill;
            hideSkills = hideSkill;

            // Offset is 0.6 of this button's width to the right: a 100-wide button gives (60, 0,
            // 0), and the last button set up decides it for every button.
            offsetDescr = new Vector3(rectTr.rect.width * 0.6f, 0, 0);

            this.skill = skill;
            // Paired with skill.Unsetup in Unsetup; UpdateUI runs once here so the icon is right
            // before any state change fires.
            skill.Setup();
            UpdateUI();

            skill.onStateChange += UpdateUI;
        }

        public void Unsetup() {
            skill.Unsetup();
            skill.onStateChange -= UpdateUI;
        }

        void UpdateUI() {
            switch (skill.State) {
                // Reachable and Buyable share one colour, so the icon alone does not distinguish
                // them.
                case TreeTalentState.Locked:
                    icon.color = lockColor;
                    break;
                case TreeTalentState.Reachable:
                    icon.color = reachableColor;
                    break;
                case TreeTalentState.Buyable:
                    icon.color = reachableColor;
                    break;
                case TreeTalentState.Unlocked:
                    icon.color = unlockColor;
                    break;
            }
        }

        public void OnClick() {
            switch (skill.State) {
                case TreeTalentState.Locked:
                   break;
                case TreeTalentState.Reachable:
                   break;
                // Only a Buyable skill is unlocked on click; every other state ignores the click.
                case TreeTalentState.Buyable:
                    skill.Unlock();
                    break;
                case TreeTalentState.Unlocked:
                    break;
            }
        }

        public void OnSelect() {
            switch (skill.State) {
                // Locked skills show no tooltip; every other state shows it at this button's world
                // position plus the shared offset.
                case TreeTalentState.Locked:
                    break;
                case TreeTalentState.Reachable:
                    showSkills(skill, rectTr.position, offsetDescr);
                    break;
                case TreeTalentState.Buyable:
                    showSkills(skill, rectTr.position, offsetDescr);
                    break;
                case TreeTalentState.Unlocked:
                    showSkills(skill, rectTr.position, offsetDescr);
                    break;
            }
        }


        public void OnExit() {
            switch (skill.State) {
                // Locked skills skip the hide call, matching OnSelect.
                case TreeTalentState.Locked:
                    break;
                case TreeTalentState.Reachable:
                    hideSkills();
                    break;
                case TreeTalentState.Buyable:
                    hideSkills();
                    break;
                case TreeTalentState.Unlocked:
                    hideSkills();
                    break;
            }
        }

    }
}
