using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.SavedataSystem.Internal
{
	// Each savegame is a folder under DataPath named by its game id, holding the game data, its meta and its textures.
	public abstract class SaveGamedataManagerBase : ManagerSingleton<SaveGamedataManagerBase>, ISaveGamedataManager
	{
		protected const string DATA_FILE = "gamedata.sav";
		protected const string META_FILE = "meta.sav";
		protected const string TEXTURE_EXTENSION = ".png";

		private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
		private string playingId;
		private long playingSince;

		public abstract string DataPath { get; }

		public ushort MaxSavegamesCount
		{
			get { return 50; }
		}

		public void InitializeSystem(Action onComplete)
		{
			Debug.Log("Savegames folder: " + DataPath);
			onComplete?.Invoke();
		}

		public void TerminateSystem(Action onComplete)
		{
			UnloadTextures(string.Empty);
			onComplete?.Invoke();
		}

		public bool ExistsAnySavegame()
		{
			return GetMostRecentMeta() != null;
		}

		public string[] GetAllSavegames()
		{
			if (!Directory.Exists(DataPath))
			{
				return new string[0];
			}
			return Directory.GetDirectories(DataPath).Select(Path.GetFileName).Where(id => FileManagerBase.get.ExistsFile(GetDataFolder(id) + META_FILE)).ToArray();
		}

		public SavegameMeta[] GetAllSavegamesMeta()
		{
			return GetAllSavegames().Select(GetSavegameMeta).Where(meta => meta != null).OrderByDescending(meta => meta.FileDateTime).ToArray();
		}

		public SavegameMeta GetMostRecentMeta()
		{
			return GetAllSavegamesMeta().FirstOrDefault(meta => meta.DataFileFound);
		}

		public SavegameMeta GetSavegameMeta(string savegameId)
		{
			string folder = GetDataFolder(savegameId);
			byte[] bytes;
			if (!IsValidId(savegameId) || !FileManagerBase.get.ExistsFile(folder + META_FILE) || !FileManagerBase.get.ReadFileBytesSync(folder + META_FILE, out bytes))
			{
				return null;
			}
			SavegameMeta meta = JsonHelper.FromJson<SavegameMeta>(Encryptor.DecryptData(bytes));
			if (meta != null)
			{
				meta.GameId = savegameId;
				meta.DataFilepath = folder + DATA_FILE;
				meta.DataFileFound = FileManagerBase.get.ExistsFile(meta.DataFilepath);
			}
			return meta;
		}

		public string GetDataFolder(string savegameId)
		{
			return DataPath + "/" + savegameId + "/";
		}

		public void LoadGamedata(string savegameId, Action<byte[]> onAction)
		{
			playingId = savegameId;
			playingSince = DateTime.UtcNow.Ticks;
			string path = GetDataFolder(savegameId) + DATA_FILE;
			if (!IsValidId(savegameId) || !FileManagerBase.get.ExistsFile(path))
			{
				onAction?.Invoke(null);
				return;
			}
			FileManagerBase.get.ReadFileStringAsync(path, op =>
			{
				if (op.IsDone)
				{
					onAction?.Invoke(FromBase64(op.Data));
				}
			});
		}

		public void LoadGamedata(SavegameMeta savegame, Action<byte[]> onAction)
		{
			LoadGamedata(savegame?.GameId, onAction);
		}

		// The data goes through FileManagerBase's string path, so it is stored encrypted and compressed by Encryptor.
		public void SaveGamedata(string savegameId, byte[] data, string title, float gameTime, float money, Action<bool> onAction)
		{
			if (!IsValidId(savegameId) || data == null || data.Length == 0)
			{
				onAction?.Invoke(false);
				return;
			}
			string folder = GetDataFolder(savegameId);
			SavegameMeta meta = GetSavegameMeta(savegameId) ?? new SavegameMeta(savegameId, title, folder + DATA_FILE);
			long now = DateTime.UtcNow.Ticks;
			if (playingId == savegameId)
			{
				meta.PlayedTime += now - playingSince;
			}
			playingId = savegameId;
			playingSince = now;
			meta.Title = title;
			meta.GameTime = gameTime;
			meta.Money = money;
			meta.FileDateTime = now;
			meta.Version = Application.version;
			meta.DataFileFound = true;
			FileManagerBase.get.WriteFileStringAsync(meta.DataFilepath, Convert.ToBase64String(data), op =>
			{
				if (op.IsError)
				{
					onAction?.Invoke(false);
				}
				else
				{
					FileManagerBase.get.WriteFileStringAsync(folder + META_FILE, JsonHelper.ToJson(meta), metaOp => onAction?.Invoke(!metaOp.IsError));
				}
			});
		}

		// No cloud storage on this platform: the save stays where SaveGamedata wrote it, and is kept when its data file is there.
		public void SaveGameToCloud(string savegameId, Action<bool> onAction)
		{
			onAction?.Invoke(GetSavegameMeta(savegameId)?.DataFileFound == true);
		}

		public void RemoveGamedata(string savegameId, Action onComplete)
		{
			if (IsValidId(savegameId))
			{
				UnloadTextures(GetDataFolder(savegameId));
				FileManagerBase.get.RemoveFolder(GetDataFolder(savegameId));
			}
			onComplete?.Invoke();
		}

		public void RemoveGamedata(SavegameMeta savegame, Action onComplete)
		{
			RemoveGamedata(savegame?.GameId, onComplete);
		}

		public void LoadTexture(string savegameId, string relativeFolder, string textureId, Action<Texture2D> onComplete)
		{
			string path = GetTexturePath(savegameId, relativeFolder, textureId);
			Texture2D texture;
			if (textures.TryGetValue(path, out texture) || !IsValidId(savegameId))
			{
				onComplete?.Invoke(texture);
				return;
			}
			FileManagerBase.get.ReadFileBytesAsync(path, op =>
			{
				if (op.IsDone)
				{
					onComplete?.Invoke(op.IsError ? null : CacheTexture(path, op.Data));
				}
			});
		}

		public void UnloadTexture(string savegameId, string relativeFolder, string textureId)
		{
			UnloadTextures(GetTexturePath(savegameId, relativeFolder, textureId));
		}

		public void RemoveTexture(string savegameId, string relativeFolder, string textureId)
		{
			UnloadTexture(savegameId, relativeFolder, textureId);
			if (IsValidId(savegameId))
			{
				FileManagerBase.get.RemoveFile(GetTexturePath(savegameId, relativeFolder, textureId));
			}
		}

		public void SaveTexture(string savegameId, string relativeFolder, string textureId, Texture2D texture)
		{
			if (!IsValidId(savegameId) || texture == null)
			{
				return;
			}
			string path = GetTexturePath(savegameId, relativeFolder, textureId);
			textures[path] = texture;
			FileManagerBase.get.WriteFileBytesAsync(path, texture.EncodeToPNG());
		}

		public Texture2D GetTexture(string savegameId, string relativeFolder, string textureId)
		{
			string path = GetTexturePath(savegameId, relativeFolder, textureId);
			Texture2D texture;
			byte[] png;
			if (!textures.TryGetValue(path, out texture) && IsValidId(savegameId) && FileManagerBase.get.ExistsFile(path) && FileManagerBase.get.ReadFileBytesSync(path, out png))
			{
				texture = CacheTexture(path, png);
			}
			return texture;
		}

		public string GetTexturePath(string savegameId, string relativeFolder, string textureId)
		{
			return GetDataFolder(savegameId) + relativeFolder + "/" + textureId + TEXTURE_EXTENSION;
		}

		public void LoadPlayerPortrait(Image iconImg, string saveGameId, Sprite defaultPortrait = null)
		{
			LoadTexture(saveGameId, "portrait", "portrait", texture =>
			{
				if (iconImg == null)
				{
					return;
				}
				if (texture != null)
				{
					iconImg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
				else if (defaultPortrait != null)
				{
					iconImg.sprite = defaultPortrait;
				}
			});
		}

		private Texture2D CacheTexture(string path, byte[] png)
		{
			Texture2D texture = new Texture2D(2, 2);
			if (png == null || !texture.LoadImage(png))
			{
				Destroy(texture);
				return null;
			}
			textures[path] = texture;
			return texture;
		}

		// Unloads the cached textures whose path starts with the given one.
		private void UnloadTextures(string pathPrefix)
		{
			foreach (string path in textures.Keys.Where(key => key.StartsWith(pathPrefix)).ToList())
			{
				Destroy(textures[path]);
				textures.Remove(path);
			}
		}

		private static bool IsValidId(string savegameId)
		{
			return !string.IsNullOrWhiteSpace(savegameId) && savegameId.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && savegameId.Trim('.').Length > 0;
		}

		private static byte[] FromBase64(string data)
		{
			try
			{
				return string.IsNullOrEmpty(data) ? null : Convert.FromBase64String(data);
			}
			catch (FormatException)
			{
				return null;
			}
		}
	}
}
