/*
 * Shows the gameplay options (text speed, language, hour format and controller type) as sliders
 * and holds every edit as pending until the settings screen saves or discards it. Each slider
 * event writes its index into the shared _revisable store under a fixed key and tells _uiSettings
 * whether that key now differs from the value recorded at init. InitRevisables reads the live
 * settings, records them as initial values and positions the sliders. SaveChanges later walks the
 * store and applies only keys whose value differs from its initial one. Language positions are
 * mapped to and from locale keys through _languages, skipping entries with blank display names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    public class UISettingsGameplay : UISettingsPanel
    {
        [SerializeField] private UISlider _sliderTextSpeed;
        [SerializeField] private UISlider _sliderLanguage;
        [SerializeField] private UISlider _sliderFormatHour;
        [SerializeField] private UISlider _sliderController;
        [SerializeField] private UISlider _sliderMobileGraphics;
        [SerializeField] private GameObject _gamepadOption;
        [SerializeField] private UISettingsOption_keyborard settingsController;

        /// <summary>
        /// Locale keys mapped to display names, taken from LocaleManager at init; only entries with
        /// a non-blank name become slider options, so slider positions count those entries alone.
        /// </summary>
        private Dictionary<string, string> _languages;

        #region MonoBehaviour

        /// <summary>
        /// Handlers are attached here and detached in OnDisable, so each enable/disable cycle
        /// leaves one subscription per slider instead of stacking them.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            _sliderTextSpeed.OnSliderChanged += UpdateTextSpeed;
            _sliderLanguage.OnSliderChanged += UpdateLanguage;
            _sliderFormatHour.OnSliderChanged += UpdateFormatHour;
            _sliderMobileGraphics.gameObject.SetActive(false);
            _sliderController.gameObject.SetActive(true);
            _sliderController.OnSliderChanged += UpdateController;
            CheckControllerOptions_keyboard(false);
            CheckControllerOptions_keyboard(false);
        }

        /// <summary>
        /// Sets the controller slider to match the connected hardware. With a gamepad present, the
        /// gamepad option is shown, and index 1 is chosen when the saved controller is Keyboard and
        /// 0 otherwise. Without a gamepad, the option is hidden and index 1 is forced. When
        /// InputManager says the controller can't be changed, the whole controller setting object
        /// is hidden and the slider is left as is.
        /// </summary>
        public void CheckControllerOptions_keyboard(bool hasChanges)
        {
            if (InputManager.get.CanChangeController)
            {
                if (Gamepad.current != null)
                {
                    _gamepadOption.SetActive(true);
                    if (SettingsManager.GameSettings.CurrentController == GameSettings.GameController.Keyboard)
                    {
                        _sliderController.SetIndex(1, hasChanges);
                    }
                    else
                    {
                        _sliderController.SetIndex(0, hasChanges);
                    }
                }
                else
                {
                    _gamepadOption.SetActive(false);
                    _sliderController.SetIndex(1, hasChanges);
                }
            }
            else
            {
                settingsController.gameObject.SetActive(false);
            }

        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _sliderTextSpeed.OnSliderChanged -= UpdateTextSpeed;
            _sliderLanguage.OnSliderChanged -= UpdateLanguage;
            _sliderFormatHour.OnSliderChanged -= UpdateFormatHour;
            _sliderController.OnSliderChanged -= UpdateController;
        }

        #endregion
        
        #region ISettingsPanel

        /// <summary>
        /// Drops the pending values, then rereads every setting so the sliders and initial values
        /// match what is currently applied.
        /// </summary>
        public override void DiscardChanges()
        {
            _revisable.ResetValues(false);

            InitRevisables();
        }

        public override void InitRevisables()
        {
            InitTextSpeed();
            InitLanguages();
            InitFormatHour();
            InitController();
            InitQuality();
        }

        /// <summary>
        /// A key is applied only when its current value differs from its initial one;
        /// GetInitialValue falls back to 0 when no initial value was recorded for the key.
        /// </summary>
        public override void SaveChanges()
        {
            foreach (var revisable in _revisable.GetRevisableValues())
            {
                if (revisable.Key.CompareTo("Settings_TextSpeed") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    SettingsManager.GameSettings.CurrentTextSpeed = (GameSettings.TextSpeed)revisable.Value;
                }
                else if (revisable.Key.CompareTo("Settings_Language") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    // Turns the slider position back into a lowercase locale key; GetLanguageKey
                    // returns null for a position outside the shown entries.
                    LocaleManager.ChangeLocaleLanguege(GetLanguageKey((int)revisable.Value));
                }
                else if (revisable.Key.CompareTo("Settings_FormatHour") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    SettingsManager.GameSettings.CurrentFormatHour = (GameSettings.FormatHour)revisable.Value;
                    // Re-applies the current language after the hour format is changed.
                    LocaleManager.ChangeLocaleLanguege(LocaleManager.currentLanguage);
                }
                else if (revisable.Key.CompareTo("Settings_Controller") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    SettingsManager.GameSettings.CurrentController = (GameSettings.GameController)revisable.Value;
                    // Lets InputManager react to the newly stored controller type.
                    InputManager.get.CheckEnableController();
                }
                else if (revisable.Key.CompareTo("Settings_Quality") == 0 && (int)revisable.Value != _revisable.GetInitialValue<int>(revisable.Key, 0))
                {
                    SettingsManager.GameSettings.CurrentQuality = (int)revisable.Value;
                    SettingsManager.GameSettings.UpdateGraphics();
                }
            }
        }
        #endregion
        /// <summary>
        /// Stores the index, then flags the key as changed when it differs from its initial value.
        /// The initial-value lookup defaults to the new value, so a key with no recorded start is
        /// reported as unchanged.
        /// </summary>
        public void UpdateController(int value)
        {
            _revisable.SetValue("Settings_Controller", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_Controller", value);

            _uiSettings.SetChanges("Settings_Controller", !(initValue == value));
        }

        public void UpdateTextSpeed(int value)
        {
            _revisable.SetValue("Settings_TextSpeed", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_TextSpeed", value);

            _uiSettings.SetChanges("Settings_TextSpeed", !(initValue == value));
        }

        public void UpdateLanguage(int value)
        {
            _revisable.SetValue("Settings_Language", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_Language", value);

            _uiSettings.SetChanges("Settings_Language", !(initValue == value));

            // Clears the UI selection when input isn't coming from a controller, the same rule
            // SetFirstSelected applies in the base panel.
            if (InputManager.get != null && !InputManager.get.ControllerActive && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        public void UpdateFormatHour(int value)
        {
            _revisable.SetValue("Settings_FormatHour", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_FormatHour", value);

            _uiSettings.SetChanges("Settings_FormatHour", !(initValue == value));
        }

        public void OnUpdateQuality(int value)
        {
            _revisable.SetValue("Settings_Quality", value);

            int initValue = _revisable.GetInitialValue<int>("Settings_Quality", value);

            _uiSettings.SetChanges("Settings_Quality", !(initValue == value));
        }

        /// <summary>
        /// The enum's integer value is used directly as both the slider index and the initial
        /// value.
        /// </summary>
        private void InitController()
        {
            int value = (int)SettingsManager.GameSettings.CurrentController;

            _revisable.AddValue("Settings_Controller", value);

            _sliderController.SetIndex(value, true);
        }

        private void InitQuality()
        {
        }

        private void InitTextSpeed()
        {
            int value = (int)SettingsManager.GameSettings.CurrentTextSpeed;

            _revisable.AddValue("Settings_TextSpeed", value);

            _sliderTextSpeed.SetIndex(value, true);
        }

        private void InitLanguages()
        {
            _languages = LocaleManager.available_languages;

            // Must be computed after _languages is refreshed on the line above.
            int languageIndex = GetLanguageIndex(LocaleManager.currentLanguage);
            _revisable.AddValue("Settings_Language", languageIndex);

            // Options are rebuilt in the dictionary's enumeration order, skipping blank names.
            // GetLanguageIndex and GetLanguageKey use the same order and filter to count
            // positions.
            _sliderLanguage.ClearValues();

            foreach (var language in _languages)
            {
                if (!string.IsNullOrEmpty(language.Value) && !string.IsNullOrWhiteSpace(language.Value))
                {
                    _sliderLanguage.AddValue(language.Value);
                }
            }
            _sliderLanguage.SetIndex(languageIndex, true);
        }

        private void InitFormatHour()
        {
            int value = (int)SettingsManager.GameSettings.CurrentFormatHour;

            _revisable.AddValue("Settings_FormatHour", value);

            _sliderFormatHour.SetIndex(value, true);
        }

        /// <summary>
        /// Converts a locale key to a slider position by counting the entries with a non-blank name
        /// that come before it. Example: with entries A:"Alpha", B:"" and C:"Gamma", "c" is
        /// uppercased to "C". A counts 1, B is skipped, and the loop stops at C, returning 1, which
        /// is Gamma's slider position. A blank or unknown key gives 0.
        /// </summary>
        private int GetLanguageIndex(string language)
        {
            if (string.IsNullOrEmpty(language) || string.IsNullOrWhiteSpace(language))
            {
                return 0;
            }

            language = language.ToUpper();

            if (!_languages.ContainsKey(language))
            {
                return 0;
            }

            int index = 0;
            foreach (var item in _languages)
            {
                if (item.Key.CompareTo(language) == 0)
                {
                    break;
                }
                if (!string.IsNullOrWhiteSpace(item.Value))
                {
                    index++;
                }
            }
            return index;
        }

        /// <summary>
        /// Inverse of GetLanguageIndex: it filters the same way, picks the entry at the slider
        /// position and returns its key lowercased. For example, with A:"Alpha", B:"" and
        /// C:"Gamma", position 1 gives "c".
        /// </summary>
        private string GetLanguageKey(int languageIndex)
        {
            var shownLanguages = _languages.Where(l => !string.IsNullOrWhiteSpace(l.Value)).ToList();
            if (0 <= languageIndex && languageIndex < shownLanguages.Count)
            {
                return shownLanguages[languageIndex].Key.ToLower();
            }
            return null;
        }


        /// <summary>
        /// Asks GameStateManager to change to the state it is already in, by name.
        /// </summary>
        private void UpdateGameState()
        {
            GameStateManager.get.ChangeGameState(GameStateManager.get.currentState.name);
        }
    }
}
