/*
 * Panel that UIMobile toggles on enable and disable; SetActivePanel has an empty body.
 */
using MelroTia.Manager;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    public class UIMobileDatePanel : MonoBehaviour
    {
        public void SetActivePanel(bool activePanel)
        {

        }
    }
}
