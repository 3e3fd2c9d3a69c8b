using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelroTia.UI
{
    // A screenplay to record: its icon, name and the uses of the chosen items; locked until the
    // screenplay is available (or its requirements are ignored), and it knows whether the energy suffices.
    public class UIScreenplayInfoPanel : MonoBehaviour, ISelectHandler, IPointerEnterHandler
    {
        [SerializeField] private Image m_icon;
        [SerializeField] private TextMeshProUGUI m_name;
        [SerializeField] private TextMeshProUGUI m_itemUses;
        [SerializeField] private GameObject _blockedGO;

        private Screenplay screenplay;
        private Action<Screenplay, bool> onClick;
        private Action<Screenplay> onSelect;
        private bool available;
        private bool hasEnergy;

        public void Init(Screenplay _screenplay, bool _available, Action<Screenplay, bool> _onClick, Action<Screenplay> _onSelect, int numItemUses, bool ignoreRequeriments)
        {
            screenplay = _screenplay;
            onClick = _onClick;
            onSelect = _onSelect;
            available = _available || ignoreRequeriments;

            m_icon.sprite = screenplay.icon;
            m_name.text = LocaleManager.getLiteral(screenplay.screenplayName.locale);
            m_itemUses.text = LocaleManager.formatNumber(numItemUses);
            _blockedGO.SetActive(!available);

            // Streams cost a flat 5 energy; videos what the screenplay's level asks.
            bool streaming = ManagerSingleton<GameStateManager>.get.currentState.name == "GameStatePrepareStream";
            ScreenplayLevel level = screenplay.channelType == ChannelType.ulive ? screenplay.GetScreenplayLevel() : screenplay.GetScreenplayLevelByCards();
            hasEnergy = ManagerSingleton<DataManager>.get.energy.HasEnergy(streaming ? 5.0f : level.GetEnergyCost());
        }

        public void OnClick()
        {
            if (available)
            {
                onClick?.Invoke(screenplay, hasEnergy);
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            onSelect?.Invoke(screenplay);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onSelect?.Invoke(screenplay);
        }
    }
}
