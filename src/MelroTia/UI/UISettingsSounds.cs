/*
 * Sound volume page whose sliders apply the master, music and effects volumes to SoundManager
 * immediately, while also tracking them in _revisable for the change flags. Saving persists the
 * volumes through SoundManager.SaveState. Discarding restores the stored state with LoadState,
 * then reads the volumes back into the sliders.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UISettingsSounds : UISettingsPanel
    {
        private const float TIME_BETWEEN_SOUND = 0.2f;
        private const string KEY_MASTER = "Settings_VolumeMaster";
        private const string KEY_MUSIC = "Settings_VolumeMusic";
        private const string KEY_VFX = "Settings_VolumeVFX";

        [SerializeField] private Slider m_sliderMaster;
        [SerializeField] private Slider m_sliderMusic;
        [SerializeField] private Slider m_sliderVFX;

        /// <summary>
        /// Real time at which the last preview sound played; it starts at 0.
        /// </summary>
        private float lastTimeSound;

        #region ISettingsPanel

        public override void DiscardChanges()
        {
            SoundManager.get.LoadState();

            InitRevisables();
        }

        public override void InitRevisables()
        {
            float masterVol = SoundManager.get.GeneralVolume;
            m_sliderMaster.value = masterVol;
            _revisable.AddValue(KEY_MASTER, masterVol);

            float musicVol = SoundManager.get.MusicVolume;
            m_sliderMusic.value = musicVol;
            _revisable.AddValue(KEY_MUSIC, musicVol);

            float vfxVol = SoundManager.get.SoundVolume;
            m_sliderVFX.value = vfxVol;
            _revisable.AddValue(KEY_VFX, vfxVol);
        }
        public override void SaveChanges()
        {
            SoundManager.get.SaveState();
        }

        public void UpdateMaster(float value)
        {
            _revisable.SetValue(KEY_MASTER, value);

            SoundManager.get.GeneralVolume = value;

            float initValue = _revisable.GetInitialValue<float>(KEY_MASTER, value);

            // Floats are compared with an epsilon tolerance rather than ==. The initial lookup
            // defaults to the new value, so an unrecorded key counts as unchanged.
            _uiSettings.SetChanges(KEY_MASTER, Mathf.Abs(initValue - value) > Mathf.Epsilon);

            PlaySound();
        }

        public void UpdateMusic(float value)
        {
            _revisable.SetValue(KEY_MUSIC, value);

            SoundManager.get.MusicVolume = value;

            float initValue = _revisable.GetInitialValue<float>(KEY_MUSIC, value);

            _uiSettings.SetChanges(KEY_MUSIC, Mathf.Abs(initValue - value) > Mathf.Epsilon);
            PlaySound();
        }

        public void UpdateVFX(float value)
        {
            _revisable.SetValue(KEY_VFX, value);

            SoundManager.get.SoundVolume = value;

            float initValue = _revisable.GetInitialValue<float>(KEY_VFX, value);

            _uiSettings.SetChanges(KEY_VFX, Mathf.Abs(initValue - value) > Mathf.Epsilon);
            PlaySound();
        }

        /// <summary>
        /// Throttles the preview sound to at most one per 0.2 s of real time, which ignores time
        /// scale. While dragging, an event 0.1 s after a played sound is skipped, and one at 0.25 s
        /// plays.
        /// </summary>
        private void PlaySound()
        {
            if (Time.realtimeSinceStartup - lastTimeSound > TIME_BETWEEN_SOUND)
            {
                SoundManager.get.PlaySound("onSelectableFocus", 0f, 1f);
                lastTimeSound = Time.realtimeSinceStartup;
            }
        }
        #endregion
    }
}
