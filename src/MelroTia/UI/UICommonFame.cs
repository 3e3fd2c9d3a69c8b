/*
 * Shows the player's portrait, name, fame level and a fame-XP slider, and animates the slider from
 * the previous fame to the current fame. Init runs on every enable and reads DataManager's
 * progress. Update eases the slider each frame until it lands within roundThresshold of the
 * target, then snaps. UpdateLevel retargets to the latest FameXP from wherever the bar currently
 * is.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.SavedataSystem.Internal;

namespace MelroTia.UI
{
    public class UICommonFame : MonoBehaviour
    {
        [SerializeField] private Image              m_portrait;
        [SerializeField] private TextMeshProUGUI    m_levelText;
        [SerializeField] private Slider             m_levelSlider;
        [SerializeField] private TextMeshProUGUI    m_nameText;
        [SerializeField] private float updateSpeed;

        private ProgressManager progress;
        private float targetFame;
        private float currentFame;
        private bool updateFame;

        private static float roundThresshold = 0.01f;
        

        void OnEnable()
        {
            Init();
        }

        void Init()
        {
            MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase.get.LoadPlayerPortrait( m_portrait, GameManager.GameId );
            progress = DataManager.get.progress;
            currentFame = progress.GetPrevFame();
            targetFame = progress.FameXP;
            SetFame(currentFame);
            updateFame = currentFame != targetFame;
            m_nameText.text = DataManager.get.youtuber.name;
        }

        void Update()
        {
            if( updateFame )
            {
                // Closes a fixed fraction of the remaining gap each frame, so motion slows near
                // the target; e.g. updateSpeed 5 at 60 fps moves about 8% of the gap per frame.
                currentFame = Mathf.Lerp( currentFame, targetFame, Time.deltaTime * updateSpeed );

                // Lerp never reaches the target exactly, so a small remaining gap ends the
                // animation.
                if( Mathf.Abs(currentFame - targetFame) < roundThresshold)
                {
                    currentFame = targetFame;
                    updateFame = false;
                }

                m_levelSlider.value = currentFame;
            }
        }
        public void UpdateLevel()
        {
            targetFame = progress.FameXP;
            // Refreshes the level text and slider range first so the animation runs within the new
            // maximum.
            SetFame( currentFame );
            updateFame = true;
        }

        void SetFame(float value)
        {
            m_levelText.text = progress.FameLevel.ToString();
            m_levelSlider.minValue = 0;
            m_levelSlider.maxValue = progress.MaxFameXP;
            m_levelSlider.value = value;
        }
    }
}
