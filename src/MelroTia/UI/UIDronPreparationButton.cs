/*
 * Button for one screenplay in the preparation list. Init stores the screenplay and its callbacks,
 * shows either the icon or a blocked overlay depending on whether the screenplay is discovered,
 * and works out once whether the player has enough energy. OnClick passes the screenplay and that
 * stored energy flag on, but only for discovered screenplays. OnFocus passes the screenplay on
 * whether or not it is discovered.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIDronPreparationButton : MonoBehaviour
    {
        [SerializeField]
        Image m_icon;
        [SerializeField]
        GameObject _blockedGO;

        Action<Screenplay, bool> onClick;
        Action<Screenplay> onFocus;
        Screenplay screenplay;
        bool hasEnergy;
        bool isDiscovered;

        public Screenplay Screenplay { get { return screenplay; } }

        public void Init(Screenplay _screenplay, Action<Screenplay, bool> _onClick, Action<Screenplay> _onFocus)
        {
            screenplay = _screenplay;
            onClick = _onClick;
            onFocus = _onFocus;

            // The button stays interactable in both branches; clicks on undiscovered screenplays
            // are filtered in OnClick instead.
            isDiscovered = true;
            if (!ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.IsDiscovered(screenplay.name))
            {
                isDiscovered = false;
            }

            m_icon.sprite = screenplay.icon;

            if (isDiscovered)
            {
                _blockedGO.SetActive(false);
                m_icon.gameObject.SetActive(true);
                GetComponent<UIButtonBase>().interactable = true;
            }
            else
            {
                _blockedGO.SetActive(true);
                m_icon.gameObject.SetActive(false);
                GetComponent<UIButtonBase>().interactable = true;
            }

            //Check if there's enough energy to make this screenplay
            var screenplayLevel = screenplay.GetScreenplayLevelByCards();

            // For ulive the level is stored on the screenplay itself instead of being derived from
            // cards.
            if (screenplay.channelType == ChannelType.ulive)
            {
                screenplayLevel = screenplay.GetScreenplayLevel();
            }

            // While streaming a fixed 5.0 energy is checked instead of the level's cost. The
            // result is fixed at Init, so a later change in energy is not reflected on click.
            if (IsStreaming())
            {
                hasEnergy = ManagerSingleton<DataManager>.get.energy.HasEnergy(5.0f);
            }
            else
            {
                hasEnergy = ManagerSingleton<DataManager>.get.energy.HasEnergy(screenplayLevel.GetEnergyCost());
            }
        }

        public void OnClick()
        {
            if (isDiscovered)
            {
                onClick?.Invoke(screenplay, hasEnergy);
            }
        }

        public void OnFocus()
        {
            if (onFocus != null)
                onFocus(screenplay);
        }

        /// <summary>
        /// Reads the current state's name, so a current state must be set.
        /// </summary>
        bool IsStreaming()
        {
            return ManagerSingleton<GameStateManager>.get.currentState.name == "GameStatePrepareStream";
        }
    }
}
