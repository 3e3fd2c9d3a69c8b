/*
 * Declares the save-game manager contract. It covers setup and teardown with completion callbacks,
 * and listing and querying saves and their metadata. It also covers loading, saving, cloud saving
 * and removal with results reported through callbacks, plus per-save textures and a player
 * portrait. Most save operations accept either a string id or a SavegameMeta.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace MelroTia.SavedataSystem
{
    public interface ISaveGamedataManager
    {
        ushort MaxSavegamesCount { get; }
        string DataPath { get; }

        void InitializeSystem(Action onComplete);

        void TerminateSystem(Action onComplete);
        bool ExistsAnySavegame();
        string[] GetAllSavegames();
        SavegameMeta[] GetAllSavegamesMeta();
        SavegameMeta GetMostRecentMeta();
        SavegameMeta GetSavegameMeta(string savegameId);
        string GetDataFolder(string savegameId);

        void LoadGamedata(string savegameId, Action<byte[]> onAction);
        void LoadGamedata(SavegameMeta savegame, Action<byte[]> onAction);

        /// <summary>
        /// Besides the raw bytes, saving carries a title, game time and money, and success comes
        /// back as a bool.
        /// </summary>
        void SaveGamedata(string savegameId, byte[] data, string title, float gameTime, float money, Action<bool> onAction);
        void SaveGameToCloud(string savegameId, Action<bool> onAction);

        void RemoveGamedata(string savegameId, Action onComplete);
        void RemoveGamedata(SavegameMeta savegame, Action onComplete);

        /// <summary>
        /// Every texture method addresses an image by the same savegame id, relative folder and
        /// texture id.
        /// </summary>
        void LoadTexture(string savegameId, string relativeFolder, string textureId, Action<Texture2D> onComplete);
        void UnloadTexture(string savegameId, string relativeFolder, string textureId);
        void RemoveTexture(string savegameId, string relativeFolder, string textureId);
        void SaveTexture(string savegameId, string relativeFolder, string textureId, Texture2D texture);
        Texture2D GetTexture(string savegameId, string relativeFolder, string textureId);
        string GetTexturePath(string savegameId, string relativeFolder, string textureId);

        void LoadPlayerPortrait(Image iconImg, string saveGameId, Sprite defaultPortrait = null);
    }
}
