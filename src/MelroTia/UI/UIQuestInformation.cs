using DB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    // The selected quest: title, description, progress towards its goal and its money and experience rewards.
    public class UIQuestInformation : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_title;
        [SerializeField] private TextMeshProUGUI m_description;
        [SerializeField] private TextMeshProUGUI m_progress;
        [SerializeField] private Slider m_progressSlider;
        [SerializeField] private UIQuestsRewardBox m_rewardMoney;
        [SerializeField] private UIQuestsRewardBox m_rewardXp;

        public void UpdateInformation(MissionLogic logic, MissionState state)
        {
            m_title.text = logic.GetTitle();
            m_description.text = logic.GetDescription();
            int goal = Mathf.Max(1, logic.GetGoal());
            int value = state != null && state.complete ? goal : logic.GetProgressValue();
            m_progress.text = LocaleManager.formatNumber(value) + "/" + LocaleManager.formatNumber(goal);
            m_progressSlider.value = Mathf.Clamp01((float)value / goal);
            ShowReward(m_rewardMoney, state != null ? state.reward_currency : 0f);
            ShowReward(m_rewardXp, state != null ? state.reward_xp : 0f);
        }

        private static void ShowReward(UIQuestsRewardBox box, float value)
        {
            box.gameObject.SetActive(value > 0f);
            box.SetValue((int)value);
        }
    }
}
