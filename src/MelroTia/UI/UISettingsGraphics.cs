/*
 * Presents resolution, quality level and window mode as sliders and keeps edits in _revisable
 * until they are saved or discarded. InitRevisables reads the current graphics settings, records
 * them as initial values and fills or positions the sliders. SaveChanges writes back only the keys
 * that changed. It calls UpdateGraphics once at the end when at least one key changed, so several
 * edits are applied in a single pass.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelroTia.UI
{
    public class UISettingsGraphics : UISettingsPanel
    {
        [SerializeField] private UISlider _sliderResolution;
        [SerializeField] private UISlider _sliderQuality;
        [SerializeField] private UISlider _sliderMode;

        #region MonoBehaviour

        protected override void OnEnable()
        {
            base.OnEnable();

            _sliderResolution.OnSliderChanged += OnUpdateResolution;
            _sliderQuality.OnSliderChanged += OnUpdateQuality;
            _sliderMode.OnSliderChanged += OnUpdateMode;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _sliderResolution.OnSliderChanged -= OnUpdateResolution;
            _sliderQuality.OnSliderChanged -= OnUpdateQuality;
            _sliderMode.OnSliderChanged -= OnUpdateMode;
        }

        #endregion

        #region ISettingsPanel

        public override void DiscardChanges()
        {
            _revisable.ResetValues(false);

            InitRevisables();
        }

        public override void InitRevisables()
        {
            InitResolution();
            InitQuality();
            InitMode();
        }

        public override void SaveChanges()
        {
            // Tracks whether any setting changed, so UpdateGraphics runs at most once per save.
            bool hasUpdate = false;
            foreach (var revisable in _revisable.GetRevisableValues())
            {
                if (revisable.Key.CompareTo("Settings_Resolution") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    hasUpdate = true;
                    // The slider index equals the array index because InitResolution adds one
                    // label per AvailableResolutions entry, in array order.
                    SettingsManager.GameSettings.CurrentSavedResolution = SettingsManager.GameSettings.AvailableResolutions[(int)revisable.Value];
                }
                else if (revisable.Key.CompareTo("Settings_Quality") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    hasUpdate = true;
                    SettingsManager.GameSettings.CurrentQuality = (int)revisable.Value;
                }
                else if (revisable.Key.CompareTo("Settings_Mode") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    hasUpdate = true;
                    // Slider positions and the fullscreen flag are converted by GameSettings'
                    // static helpers in both directions, here and in InitMode.
                    SettingsManager.GameSettings.IsFullscreen = GameSettings.IsFullscreenFromIndex((int)revisable.Value);
                }
            }

            if (hasUpdate)
            {
                SettingsManager.GameSettings.UpdateGraphics();
            }
        }

        #endregion

        /// <summary>
        /// Stores the slider index and flags the key as changed when it differs from the recorded
        /// initial index. The initial lookup defaults to the new value, so an unrecorded key counts
        /// as unchanged.
        /// </summary>
        public void OnUpdateResolution(int value)
        {
            _revisable.SetValue("Settings_Resolution", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_Resolution", value);

            _uiSettings.SetChanges("Settings_Resolution", !(initValue == value));
        }

        public void OnUpdateQuality(int value)
        {
            _revisable.SetValue("Settings_Quality", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_Quality", value);

            _uiSettings.SetChanges("Settings_Quality", !(initValue == value));
        }

        public void OnUpdateMode(int value)
        {
            _revisable.SetValue("Settings_Mode", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_Mode", value);

            _uiSettings.SetChanges("Settings_Mode", !(initValue == value));
        }

        private void InitResolution()
        {
            Resolution[] res = SettingsManager.GameSettings.AvailableResolutions;
            // Array.IndexOf returns -1 when no entry equals the saved resolution; that -1 is
            // recorded and passed to the slider unchanged.
            int index = System.Array.IndexOf(res, SettingsManager.GameSettings.CurrentSavedResolution);

            _revisable.AddValue("Settings_Resolution", index);

            _sliderResolution.ClearValues();
            for (int i = 0; i < res.Length; i++)
            {
                // Builds a label such as "1920x1080 60hz" from the width, height and refresh rate.
                string sRes = res[i].width.ToString() + "x" + res[i].height.ToString() + " " + res[i].refreshRate.ToString() + "hz";
                _sliderResolution.AddValue(sRes);
            }

            _sliderResolution.SetIndex(index, true);
        }

        private void InitQuality()
        {
            // The quality level number doubles as the slider index.
            int value = SettingsManager.GameSettings.CurrentQuality;

            _revisable.AddValue("Settings_Quality", value);

            _sliderQuality.SetIndex(value, true);
        }

        private void InitMode()
        {

            int value = GameSettings.GetFullscreenIndex(SettingsManager.GameSettings.CurrentFullscreen);

            _revisable.AddValue("Settings_Mode", value);

            _sliderMode.SetIndex(value, true);
        }
    }
}
