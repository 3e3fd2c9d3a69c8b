using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    /// <summary>
    /// Monobehaviour for the editor video clip correction image in the UI.
    /// </summary>
    public class UIEditorVideoCorrectionImage : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textCost;
        public VideoEffect Effect { get; private set; }
    
        public void Initialize(VideoEffect effect)
        {
            Effect = effect;

            int cost = ManagerSingleton<DataManager>.get.db.VideoEffectBalance.GetByEffect(effect).render_cost;
            _textCost.text = LocaleManager.formatNumber(cost);
        }
    }
}
