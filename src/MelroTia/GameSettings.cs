/*
 * Persists the player's options (controller scheme, text speed, hour format, screen resolution,
 * quality level and window mode) through PlayerPrefsCustom, each under its own string key, with a
 * default on the asset used while nothing is saved. Every property reads or writes prefs directly,
 * so a get always reflects the latest set and nothing is cached. Resolution is stored as a
 * "width,height,refreshRate" string and is checked on each read against the screen's modes,
 * filtered by a minimum aspect ratio. UpdateGraphics reads the saved resolution, window mode and
 * quality and applies them to the screen and quality settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia
{
    /// <summary>
    /// Only the defaults are serialized on the asset; current values are not, and come from prefs
    /// at each access.
    /// </summary>
    [CreateAssetMenu(fileName = "GameSettings", menuName = "Settings/Game settings")]
    public class GameSettings : ScriptableObject
    {
        public enum GameController
        {
            Controller,
            Keyboard,
        }

        public enum TextSpeed
        {
            Slow,
            Normal,
            Fast,
        }

        public GameController DefaultController = GameController.Controller;
        /// <summary>
        /// Stored as the enum's int value, so reordering the enum members changes what
        /// already-saved numbers mean.
        /// </summary>
        public GameController CurrentController
        {
            get => (GameController)PlayerPrefsCustom.GetInt(KEY_CONTROLLER, (int)DefaultController);
            set
            {
                PlayerPrefsCustom.SetInt(KEY_CONTROLLER, (int)value);
            }
        }

        public TextSpeed DefaultTextSpeed = TextSpeed.Normal;
        public TextSpeed CurrentTextSpeed
        {
            get => (TextSpeed)PlayerPrefsCustom.GetInt(KEY_TEXTSPEED, (int)DefaultTextSpeed);
            set
            {
                PlayerPrefsCustom.SetInt(KEY_TEXTSPEED, (int)value);
            }
        }

        /// <summary>
        /// Scale for text timing: Slow doubles it (2) and Fast halves it (0.5). Normal, and any
        /// stored int outside the enum, falls through to 1.
        /// </summary>
        public float TextMultiplier
        {
            get
            {
                switch (CurrentTextSpeed)
                {
                    case TextSpeed.Slow:
                        return 2f;
                    case TextSpeed.Normal:
                        return 1f;
                    case TextSpeed.Fast:
                        return 0.5f;
                }
                return 1f;
            }
        }

        public enum FormatHour
        {
            Format12h,
            Format24h,
        }

        /// <summary>
        /// The default is computed on every read, so it follows the current language until a value
        /// is saved.
        /// </summary>
        public FormatHour CurrentFormatHour
        {
            get => (FormatHour)PlayerPrefsCustom.GetInt(KEY_FORMATHOUR, (int)DefaultFormatHour);
            set
            {
                PlayerPrefsCustom.SetInt(KEY_FORMATHOUR, (int)value);
            }
        }

        public FormatHour DefaultFormatHour
        {
            get
            {
                // Only an exact "en" gives the 12-hour clock; any other string, such as "en-US",
                // gives 24-hour.
                if ("en".CompareTo(LocaleManager.currentLanguage) == 0)
                {
                    return FormatHour.Format12h;
                }
                return FormatHour.Format24h;
            }
        }

        public Vector2Int DefaultResolution = new Vector2Int(1920,1080);

        /// <summary>
        /// Fallback for an unusable saved value. It picks the last entry of the filtered list, or
        /// the screen's current resolution when the list is null or empty. It also saves that
        /// choice, so later reads find a valid string instead of repeating the fallback.
        /// </summary>
        private Resolution UseDefaultResolution(Resolution[] availableResolutions)
        {
            if (availableResolutions != null
                && availableResolutions.Length != 0)
            {
                SaveResolutionStruct(availableResolutions[availableResolutions.Length - 1]);
                return availableResolutions[availableResolutions.Length - 1];
            }
            else
            {
                SaveResolutionStruct(Screen.currentResolution);
                return Screen.currentResolution;
            }
        }

        /// <summary>
        /// Reading can write: each failed check goes through UseDefaultResolution, which overwrites
        /// the saved string. A value that passes every check but is not in the list returns the
        /// last listed mode without saving it.
        /// </summary>
        public Resolution CurrentSavedResolution
        {
            get 
            {
                Resolution[] availableResolutions = AvailableResolutions;

                string resolutionKey = PlayerPrefsCustom.GetString(KEY_RESOLUTION_STRUCT, "");
                if(string.IsNullOrEmpty(resolutionKey))
                {
                    Debug.LogError("CurrentSavedResolution :: Default resolution because no saved resolution can be found");
                    return UseDefaultResolution(availableResolutions);
                }

                // Only the first three fields are read, so extra comma fields are ignored; fewer
                // than three falls back.
                string[] split = resolutionKey.Split(',');
                if(split.Length < 3)
                {
                    Debug.LogError("CurrentSavedResolution :: Saved resolution has no valid format");
                    return UseDefaultResolution(availableResolutions);
                }
                else
                {
                    int width;
                    if (!int.TryParse(split[0], out width))
                    {
                        Debug.LogError("CurrentSavedResolution :: width in saved resolution cannot be parsed");
                        return UseDefaultResolution(availableResolutions);
                    }
                    int height;
                    if (!int.TryParse(split[1], out height))
                    {
                        Debug.LogError("CurrentSavedResolution :: height in saved resolution cannot be parsed");
                        return UseDefaultResolution(availableResolutions);
                    }
                    int refreshRate;
                    if (!int.TryParse(split[2], out refreshRate))
                    {
                        Debug.LogError("CurrentSavedResolution :: refreshRate in saved resolution cannot be parsed");
                        return UseDefaultResolution(availableResolutions);
                    }

                    // Zero width or height falls back here, before the division below, which would
                    // otherwise divide by zero.
                    if(width == 0 || height == 0)
                    {
                        Debug.LogError($"CurrentSavedResolution :: No valid values for {nameof(width)} ( {width} ) or {nameof(height)} ( {height} )");
                        return UseDefaultResolution(availableResolutions);
                    }

                    // Example: "1280,1024,60" gives 1.25, which is below 1.6, so it falls back;
                    // "1920,1080,60" gives about 1.778 and goes on to matching.
                    float aspectRatio = (width + 0f) / (height + 0f);
                    if (aspectRatio - MIN_ASPECT_RATIO < MIN_ERROR_ASPECT_RATIO)
                    {
                        Debug.LogError($"CurrentSavedResolution :: {nameof(aspectRatio)} ( {aspectRatio} ) < {nameof(MIN_ASPECT_RATIO)} ( {MIN_ASPECT_RATIO} )");
                        return UseDefaultResolution(availableResolutions);
                    }
                    else
                    {
                        // All three numbers must match; the same size at another refresh rate does
                        // not count.
                        for (int i = 0; i < availableResolutions.Length; i++)
                        {
                            if (availableResolutions[i].width == width
                                && availableResolutions[i].height == height
                                && availableResolutions[i].refreshRate == refreshRate)
                            {
                                return availableResolutions[i];
                            }
                        }
                        int lastIndex = availableResolutions.Length - 1;
                        if (0 <= lastIndex) 
                        {
                            Debug.LogError($"CurrentSavedResolution :: No found saved resolution so returning resolution [{lastIndex}] ( {availableResolutions[lastIndex].width}, {availableResolutions[lastIndex].height}, {availableResolutions[lastIndex].refreshRate} )");
							return availableResolutions[lastIndex];
                        }
                    }

                    // Reached only when the filtered list is empty; the screen's current
                    // resolution is returned without being saved.
                    return Screen.currentResolution;
                }
            }
            set
            {
                SaveResolutionStruct(value);
            }
        }

        /// <summary>
        /// Modes narrower than 1.6, such as 4:3 or 5:4, are rejected both when listing modes and
        /// when reading the saved one.
        /// </summary>
        public const float MIN_ASPECT_RATIO = 1.6f;
        /// <summary>
        /// Float tolerance: a ratio counts as too narrow only when it falls below 1.6 by more than
        /// this amount, so a mode computing to exactly 1.6, such as 1280x800, is kept.
        /// </summary>
        const float MIN_ERROR_ASPECT_RATIO = -0.00000238418579f;

        /// <summary>
        /// Builds a new array from Screen.resolutions on each access. It keeps the platform's
        /// order, drops modes narrower than MIN_ASPECT_RATIO, and logs each mode it drops.
        /// </summary>
        public Resolution[] AvailableResolutions
        {
            get
            {
                Resolution[] resolutions = Screen.resolutions;

                List<Resolution> result = new List<Resolution>();
                for (int i = 0; i < resolutions.Length; i++)
                {
                    float aspectRatio = (resolutions[i].width + 0f) / (resolutions[i].height + 0f);
                    if (aspectRatio - MIN_ASPECT_RATIO < MIN_ERROR_ASPECT_RATIO)
                    {
                        Debug.Log($"AvailableResolutions :: No added resolution [{i}] in valid list = ( {resolutions[i].width}, {resolutions[i].height}, {resolutions[i].refreshRate} )");
					}
                    else
                    {
                        result.Add(resolutions[i]);
                    }
                }

                return result.ToArray();
            }
        }

        public int DefaultQuality = 2;
        public int CurrentQuality
        {
            get
            {
                int defaultQuality = this.DefaultQuality;
                // SystemInfo reports both sizes in megabytes, and both limits must hold. On such a
                // device the default drops to level 0, but only while no quality is saved, because
                // a saved value always wins.
                bool isLowTierDevice = SystemInfo.graphicsMemorySize < 2048 && SystemInfo.systemMemorySize < 7168;
                if (isLowTierDevice)
                {
                    defaultQuality = 0;
                }

                return PlayerPrefsCustom.GetInt(KEY_QUALITY, defaultQuality);
            }
            set
            {
                PlayerPrefsCustom.SetInt(KEY_QUALITY, value);
            }
        }

        public FullScreenMode DefaultMode = FullScreenMode.FullScreenWindow;

        public bool IsFullscreen
        {
            // Stored as 0 or 1, and any positive stored int reads as fullscreen. The default goes
            // through GetFullscreenIndex, so FullScreenWindow yields 1.
            get => IsFullscreenFromIndex(PlayerPrefsCustom.GetInt(KEY_MODE, GetFullscreenIndex(DefaultMode)));
            set
            {
                PlayerPrefsCustom.SetInt(KEY_MODE, value ? 1 : 0);
            }
        }

        /// <summary>
        /// Collapses modes to two. Any mode other than Windowed is saved as 1 and reads back as
        /// FullScreenWindow, so a choice of ExclusiveFullScreen or MaximizedWindow is not kept.
        /// </summary>
        public FullScreenMode CurrentFullscreen
        {
            get
            {
                return IsFullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            }
            set
            {
                IsFullscreen = IsFullscreenFromIndex(GetFullscreenIndex(value));
            }
        }

        public static int GetFullscreenIndex(FullScreenMode mode)
        {
            return mode == FullScreenMode.Windowed ? 0 : 1;
        }

        public static bool IsFullscreenFromIndex(int modeIndex)
        {
            return modeIndex > 0;
        }

        /// <summary>
        /// The setters only save, so this must be called to apply them. Reading
        /// CurrentSavedResolution here may also rewrite an invalid saved resolution.
        /// </summary>
        public void UpdateGraphics()
        {
            bool isFullscreen = IsFullscreen;
            int quality = CurrentQuality;
            Resolution currentResolution = CurrentSavedResolution;
            Debug.Log($"<color=orange>Resolution = {currentResolution.width.ToString()}, {currentResolution.height.ToString()}, {currentResolution.refreshRate.ToString()}hz, Fullscreen = {isFullscreen.ToString()}, Quality level = {quality.ToString()}</color>");
            Screen.SetResolution(currentResolution.width, currentResolution.height, isFullscreen, currentResolution.refreshRate);
            // The true argument makes the quality switch apply expensive changes at once instead
            // of deferring them.
            QualitySettings.SetQualityLevel(quality, true);
        }

        /// <summary>
        /// Writes the comma format that CurrentSavedResolution parses; the two must stay in step.
        /// </summary>
        private void SaveResolutionStruct(Resolution resolution)
        {
            PlayerPrefsCustom.SetString(KEY_RESOLUTION_STRUCT, resolution.width.ToString() + "," + resolution.height.ToString() + "," + resolution.refreshRate.ToString());
        }

        /// <summary>
        /// Prefs key names. Changing one leaves earlier saved values unread, and the default
        /// applies instead.
        /// </summary>
        public const string KEY_TEXTSPEED = "Settings_TextSpeed";
        public const string KEY_LANGUAGE = "Settings_Language";
        public const string KEY_FORMATHOUR = "Settings_FormatHour";

        public const string KEY_RESOLUTION = "Settings_Resolution";
        public const string KEY_RESOLUTION_STRUCT = "Settings_ResolutionStruct";
        public const string KEY_QUALITY = "Settings_Quality";
        public const string KEY_MODE = "Settings_Mode";

        public const string KEY_CONTROLLER = "Settings_Controller";
    }
}
