using System;
using UnityEngine;
using MelroTia.SavedataSystem.Internal;

namespace MelroTia
{
    public static class GameManager
    {
        public static string GameId { get; private set; } = string.Empty;
        public static string LastUsedGamedId => PlayerPrefsCustom.GetString(PP_KEY_GAMEID, "");

        private const string PP_KEY_GAMEID = "_pp_key_GameId";

        /// <summary>
        /// Set custom game id. Understand that game id is same for all games, assign custom gameId only for specific projects
        /// </summary>
        public static void SetGameId(string newId, Action onComplete = null)
        {
            GameId = newId ?? string.Empty;
            PlayerPrefsCustom.Initialize(() =>
            {
                PlayerPrefsCustom.SetString(PP_KEY_GAMEID, GameId);
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// Generate random game id
        /// </summary>
        public static void GenerateGameId(Action onComplete = null, int maxLength = 31)
        {
            SetGameId(Encryptor.CheckSumSHA1(DateTime.UtcNow.Ticks.ToString(), maxLength), onComplete);
        }
    }
}
