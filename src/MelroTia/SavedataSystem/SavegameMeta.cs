/*
 * Serializable description of one savegame that links an id and title to its data file, along with
 * play statistics.
 */
using System;

namespace MelroTia.SavedataSystem
{
	[Serializable]
	public class SavegameMeta
	{
		public string GameId;
		public string Title;
		public string DataFilepath;
		public bool DataFileFound;
		public long FileDateTime;
		public long PlayedTime;
		public float GameTime;
		public float Money;
		public string Version;

		public SavegameMeta(string gameId, string title, string filepath)
		{
			GameId = gameId;
			Title = title;
			DataFilepath = filepath;
			DataFileFound = true;
			// The creation time is stored as UTC ticks, in 100-nanosecond units.
			FileDateTime = DateTime.UtcNow.Ticks;
			PlayedTime = 0;
			GameTime = 0;
			Money = 0;
			Version = null;
		}
	}
}
