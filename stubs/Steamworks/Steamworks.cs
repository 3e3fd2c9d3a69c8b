// Stand-in for the Steamworks sign-in and platform service: the platform is up while the first scene's SteamManager object lives (its client is
// always there); it then keeps the achievements it is given and answers stats requests through callbacks that the SteamManager runs each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

// The platform object a first scene holds: it starts the platform's API when it wakes, stays across scenes and runs the API's callbacks.
public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    public static bool Initialized => instance != null;

    void Awake()
    {
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update() => Steamworks.SteamAPI.RunCallbacks();
}

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }
    public enum EFloatingGamepadTextInputMode { k_EFloatingGamepadTextInputModeModeSingleLine = 0, k_EFloatingGamepadTextInputModeModeMultipleLines = 1 }

    public struct AppId_t { public uint m_AppId; public AppId_t(uint value) { m_AppId = value; } }
    public struct CSteamID { public ulong m_SteamID; public CSteamID(ulong id) { m_SteamID = id; } }
    public struct CGameID { public ulong m_GameID; public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; } }

    public struct AvatarImageLoaded_t { public CSteamID m_steamID; public int m_iImage; }
    public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; public uint m_nCurProgress, m_nMaxProgress; }
    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct GameOverlayActivated_t { public byte m_bActive; }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        private static readonly List<Callback<T>> registered = new List<Callback<T>>();
        private readonly DispatchDelegate handler;

        private Callback(DispatchDelegate handler) { this.handler = handler; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        internal static void Post(T param) => SteamAPI.Post(() => { foreach (var c in registered.ToArray()) c.handler?.Invoke(param); });
    }

    public static class SteamAPI
    {
        private static readonly Queue<Action> pending = new Queue<Action>();

        internal static void Post(Action dispatch) => pending.Enqueue(dispatch);

        public static void RunCallbacks()
        {
            for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => new CSteamID(SteamManager.Initialized ? 1UL : 0UL);
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamManager.Initialized ? Environment.UserName : string.Empty;
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) => 0;
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t(0u);
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight) { pnWidth = pnHeight = 0; return false; }
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) => false;
        public static bool IsSteamRunningOnSteamDeck() => false;
        public static bool IsSteamInBigPictureMode() => false;
        public static bool ShowFloatingGamepadTextInput(EFloatingGamepadTextInputMode eKeyboardMode, int nTextFieldXPosition, int nTextFieldYPosition, int nTextFieldWidth, int nTextFieldHeight) => false;
        public static bool DismissFloatingGamepadTextInput() => false;
    }

    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        private static readonly HashSet<string> changed = new HashSet<string>();

        private static ulong GameID => new CGameID(SteamUtils.GetAppID()).m_GameID;

        public static bool RequestCurrentStats()
        {
            if (!SteamManager.Initialized) return false;
            Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!SteamManager.Initialized || string.IsNullOrEmpty(pchName)) return false;
            achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static string GetAchievementDisplayAttribute(string pchName, string pchKey) => string.Empty;

        public static bool SetAchievement(string pchName) => Set(pchName, true);
        public static bool ClearAchievement(string pchName) => Set(pchName, false);

        private static bool Set(string name, bool achieved)
        {
            if (!SteamManager.Initialized || string.IsNullOrEmpty(name)) return false;
            if (!achievements.TryGetValue(name, out bool old) || old != achieved) changed.Add(name);
            achievements[name] = achieved;
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamManager.Initialized) return false;
            foreach (string name in changed)
                if (achievements[name]) Callback<UserAchievementStored_t>.Post(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
            changed.Clear();
            Callback<UserStatsStored_t>.Post(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }
    }
}
