/*
 * Wraps Steamworks for achievements, the player's avatar, the persona name and the overlay state,
 * and keeps all of its state in static fields. Init must run first: it creates achievement entries
 * from the GameAchievement names, registers Steam callbacks and requests the user's stats.
 * Achievement flags and display text are filled only when the stats-received callback runs
 * InitAchievements, and SaveStats refuses to store until then. An avatar is served from the cache,
 * built at once, or queued per Steam id until the avatar-loaded callback delivers it.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia
{
/// <summary>
/// Local mirror of one Steam achievement. Achieved starts false and is set from loaded stats or
/// from a store callback.
/// </summary>
public class SteamAchievement
{
    public string AchievementID;
    public string Name;
    public string Description;
    public bool Achieved;

    public SteamAchievement(string achievementID, string name, string desc)
    {
        AchievementID = achievementID;
        Name = name;
        Description = desc;
        Achieved = false;
    }

    public void OnUpdateAchieved()
    {
    }
}

public static class SteamHelper
{
    /// <summary>
    /// Avatar textures by Steam id; only GetPlayerAvatar adds entries.
    /// </summary>
    private static readonly Dictionary<CSteamID, Texture2D> _avatarsCache = new Dictionary<CSteamID, Texture2D>();
    /// <summary>
    /// Requests waiting for an avatar that Steam is still loading. Several requests for one id are
    /// combined into one multicast delegate, which is removed after it fires.
    /// </summary>
    private static readonly Dictionary<CSteamID, Action<Texture2D>> _pendingAvatars = new Dictionary<CSteamID, Action<Texture2D>>();
    /// <summary>
    /// Keyed by GameAchievement names; ids missing from it are rejected by UnlockAchievement and
    /// ClearAchievement.
    /// </summary>
    private static readonly Dictionary<string, SteamAchievement> _achievements = new Dictionary<string, SteamAchievement>();
    private static readonly List<object> _callbacks = new List<object>(); // Init's callbacks, kept referenced so they are not collected and unregistered

    public static string VisualPlayerName
    {
        get
        {
            if (SteamManager.Initialized)
            {
                return SteamFriends.GetPersonaName();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Lets the stats and achievement callbacks ignore events for another app id.
    /// </summary>
    private static CGameID _gameID = default;
    /// <summary>
    /// Set only after a stats-received result of OK or Fail; SaveStats checks it.
    /// </summary>
    private static bool _initializedUserStats = false;
    private static bool _isInitialized = false;

    public static bool IsInitialized
    {
        // Also requires SteamManager, so it reads false whenever Steam is not initialized, even
        // after Init.
        get { return SteamManager.Initialized && _isInitialized; }
        private set { _isInitialized = value; }
    }

    private static List<string> bannedUsers = null;
    private static List<string> bannedUsersHardcoded = new List<string>() {
        "ExampleBannedUser"
    };

    private static void DownloadBannedUsers()
    {
    }

    public static bool Init()
    {
        // Setup runs only while IsInitialized is false; otherwise the call just reports the
        // current state.
        if (!IsInitialized)
        {
            _gameID = new CGameID(SteamUtils.GetAppID());
            _initializedUserStats = false;

            //Parsing achievements names = "ACH_..." and init in empty state
            {
                string[] names = Enum.GetNames(typeof(GameAchievement));
                // Starts from index 1, so the enum's first name gets no entry.
                for (int i = 1; i < names.Length; i++)
                    _achievements.Add(names[i], new SteamAchievement(names[i], string.Empty, string.Empty));
            }

            //Define Steam's callbacks
            {
                _callbacks.Add(Callback<AvatarImageLoaded_t>.Create(new Callback<AvatarImageLoaded_t>.DispatchDelegate(OnAvatarReceived)));
                _callbacks.Add(Callback<UserAchievementStored_t>.Create(new Callback<UserAchievementStored_t>.DispatchDelegate(OnAchievementStored)));
                _callbacks.Add(Callback<UserStatsReceived_t>.Create(new Callback<UserStatsReceived_t>.DispatchDelegate(OnUserStatsReceived)));
                _callbacks.Add(Callback<UserStatsStored_t>.Create(new Callback<UserStatsStored_t>.DispatchDelegate(OnUserStatsStored)));
                _callbacks.Add(Callback<GameOverlayActivated_t>.Create(new Callback<GameOverlayActivated_t>.DispatchDelegate(OnGameOverlayActivated)));
            }

            //Invoke request stats
            if (SteamManager.Initialized && !SteamUserStats.RequestCurrentStats())
                Debug.LogError("SteamHelper.RequestCurrentStats cannot be completed");

            DownloadBannedUsers();

            IsInitialized = true;
        }
        return IsInitialized;
    }

    /// <summary>
    /// Answers onAction with a cached texture, a texture built now, or null when Steam is not ready
    /// or the image size is unusable. While the image is still loading, onAction is queued for
    /// OnAvatarReceived.
    /// </summary>
    public static void GetPlayerAvatar(Action<Texture2D> onAction)
    {
        if (IsInitialized)
        {
            CSteamID friendSteamId = SteamUser.GetSteamID();

            if (_avatarsCache.ContainsKey(friendSteamId))
            {
                if (_avatarsCache[friendSteamId] != null)
                {
                    onAction?.Invoke(_avatarsCache[friendSteamId]);
                    return;
                }
            }

            int iImage = SteamFriends.GetLargeFriendAvatar(friendSteamId);
            bool isValid = SteamUtils.GetImageSize(iImage, out uint width, out uint height);

            // A negative handle means Steam has not loaded the large avatar yet.
            if (iImage < 0)
            {
                if (_pendingAvatars.ContainsKey(friendSteamId))
                    _pendingAvatars[friendSteamId] += onAction;
                else
                    _pendingAvatars.Add(friendSteamId, onAction);
            }
            else if (isValid && width > 0 && height > 0)
            {
                Texture2D avatar = GetTexture(iImage, width, height);
                _avatarsCache.Add(friendSteamId, avatar);
                onAction?.Invoke(avatar);
            }
            else
            {
                onAction?.Invoke(null);
            }
        }
        else
        {
            onAction?.Invoke(null);
        }
    }

    public static bool IsUnlockedAchievement(string achievementID)
    {
        // False before Init or for unknown ids; the flag reflects the last stats load or store
        // callback, not a live query to Steam.
        return IsInitialized && _achievements.ContainsKey(achievementID) && _achievements[achievementID].Achieved;
    }

    public static bool UnlockAchievement(string achievementID)
    {
        if (!IsInitialized)
            return false;

        // The local Achieved flag is not set here; OnAchievementStored sets it after Steam
        // confirms. Success needs both SetAchievement and SaveStats, so unlocking fails until
        // stats have been received.
        if (_achievements.ContainsKey(achievementID) && !_achievements[achievementID].Achieved)
            return SteamUserStats.SetAchievement(achievementID) && SaveStats();

        if (!_achievements.ContainsKey(achievementID))
        {
            Debug.LogError($"SteamHelper.UnlockAchievement :: No found \"{achievementID ?? "null"}\"");
            return false;
        }

        // An id that is already achieved counts as success without contacting Steam.
        Debug.Log($"SteamHelper.UnlockAchievement :: {achievementID} is already unlocked");
        return true;
    }

    public static bool ClearAchievement(string achievementID)
    {
        if (!IsInitialized)
            return false;

        if (_achievements.ContainsKey(achievementID))
        {
            // The local flag is cleared only if Steam accepted the clear.
            bool cleared = SteamUserStats.ClearAchievement(achievementID);
            if (cleared)
                _achievements[achievementID].Achieved = false;
            return cleared && SaveStats();
        }

        Debug.LogError($"SteamHelper.UnlockAchievement :: No found \"{achievementID ?? "null"}\"");
        return false;
    }

    public static bool SaveStats()
    {
        // Refuses to store until OnUserStatsReceived has loaded the stats.
        return IsInitialized && _initializedUserStats && SteamUserStats.StoreStats();
    }

    private static Texture2D GetTexture(int userAvatar, uint width, uint height)
    {
        byte[] image = new byte[width * height * 4];

        // RGBA32 matches Steam's 4-byte-per-pixel layout; the texture has no mipmaps and uses
        // linear color.
        Texture2D value = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);

        if (SteamUtils.GetImageRGBA(userAvatar, image, (int)(width * height * 4)))
        {
            // Rows are copied in reverse order, which flips the image vertically. For a 64x64
            // image each row is 256 bytes, and row y lands at row 63 - y.
            byte[] flipped = new byte[image.Length];
            int rowSize = (int)width * 4;
            for (int y = 0; y < (int)height; y++)
                Array.Copy(image, y * rowSize, flipped, ((int)height - 1 - y) * rowSize, rowSize);
            value.LoadRawTextureData(flipped);
            value.Apply();
        }
        return value;
    }

    private static void InitAchievements()
    {
        // Writes each unlocked flag straight into its entry and, on success, reads the display
        // name and description.
        foreach (string achievementId in _achievements.Keys)
        {
            SteamAchievement achievement = _achievements[achievementId];
            if (SteamUserStats.GetAchievement(achievementId, out achievement.Achieved))
            {
                achievement.Name = SteamUserStats.GetAchievementDisplayAttribute(achievementId, "name");
                achievement.Description = SteamUserStats.GetAchievementDisplayAttribute(achievementId, "desc");
                Debug.Log($"SteamHelper.InitAchievements( {achievementId ?? "null"} )\n{achievement.Name ?? "null"}: {achievement.Description ?? "null"}");
            }
            else
            {
                Debug.LogError($"SteamHelper.InitAchievements( {achievementId ?? "null"} ) failed");
            }
        }
    }

    /// <summary>
    /// Receives true when the Steam overlay opens and false when it closes.
    /// </summary>
    public static Action<bool> callbackSteamOverlay;

    private static void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        if (pCallback.m_bActive != 0)
        {
            callbackSteamOverlay?.Invoke(true);
        }
        else
        {
            callbackSteamOverlay?.Invoke(false);
        }
    }

    private static void OnAvatarReceived(AvatarImageLoaded_t callback)
    {
        CSteamID currentSteamID = callback.m_steamID;

        // Ignores avatars that nobody requested. Textures built here are not cached, so a later
        // GetPlayerAvatar call builds and caches its own.
        if (_pendingAvatars.ContainsKey(currentSteamID))
        {
            bool isValid = SteamUtils.GetImageSize(callback.m_iImage, out uint width, out uint height);
            if (isValid && width > 0 && height > 0)
            {
                Texture2D avatar = GetTexture(callback.m_iImage, width, height);
                // Every queued requester receives the same texture, or null; the entry is then
                // removed so later requests start fresh.
                _pendingAvatars[currentSteamID]?.Invoke(avatar);
                _pendingAvatars.Remove(currentSteamID);
            }
            else
            {
                _pendingAvatars[currentSteamID]?.Invoke(null);
                _pendingAvatars.Remove(currentSteamID);
            }
        }
    }

    private static void OnAchievementStored(UserAchievementStored_t callback)
    {
        if (IsInitialized && _gameID.m_GameID == callback.m_nGameID)
        {
            Debug.Log($"SteamHelper.OnAchievementStored :: {callback.m_rgchAchievementName ?? "null"} = {callback.m_nCurProgress.ToString()} / {callback.m_nMaxProgress.ToString()}");
            // A max progress of 0 marks a full unlock rather than a progress update, so only then
            // is the local flag set.
            if (callback.m_nMaxProgress == 0)
            {
                Debug.Log($"SteamHelper.OnAchievementStored :: {callback.m_rgchAchievementName ?? "null"} unlocked!");
                if (_achievements.ContainsKey(callback.m_rgchAchievementName))
                {
                    _achievements[callback.m_rgchAchievementName].Achieved = true;
                }
            }
        }
    }

    private static void OnUserStatsReceived(UserStatsReceived_t callback)
    {
        if (IsInitialized && _gameID.m_GameID == callback.m_nGameID)
        {
            // OK and Fail both load the achievements and allow SaveStats; any other result leaves
            // stats unloaded and saving blocked.
            if (EResult.k_EResultOK == callback.m_eResult)
            {
                Debug.Log("SteamHelper.OnUserStatsReceived from Steam");
                InitAchievements();
                _initializedUserStats = true;
            }
            else if (EResult.k_EResultFail == callback.m_eResult)
            {
                Debug.Log("SteamHelper.OnUserStatsReceived :: User has no stats");
                InitAchievements();
                _initializedUserStats = true;
            }
            else
            {
                Debug.LogError($"SteamHelper.OnUserStatsReceived :: {callback.m_eResult.ToString()}");
            }
        }
    }

    private static void OnUserStatsStored(UserStatsStored_t callback)
    {
        if (IsInitialized && _gameID.m_GameID == callback.m_nGameID)
        {
            Debug.Log($"SteamHelper.OnUserStatsStored :: Result = {callback.m_eResult.ToString()}");
        }
    }

    public static bool validLicense()
    {
        return true;
    }

    private static bool ValidationDisabled()
    {
        return true;
    }

    private static bool isBannedUser()
    {
        return false;
    }
}
}
