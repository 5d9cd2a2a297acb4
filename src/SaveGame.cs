using System;
using System.IO;
using System.Xml.Serialization;

namespace GrappleBoy
{
	public enum SaveGameStatus { Playing, Complete }

	/// <summary>
	/// What is kept between runs: volumes (0..10) and, for each of the 20 levels, the best time in
	/// milliseconds (0 = not finished) and the item and no-ground awards (1 = earned).
	/// </summary>
	public class SaveGameData
	{
		public int MusicVolume = 10;
		public int SFXVolume = 10;

		public int[] levelTimes = new int[20];
		public int[] levelGotItems = new int[20];
		public int[] levelNoGrounds = new int[20];
	}

	public class SaveGame
	{
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

		private Game1 game;

		public SaveGameStatus Status = SaveGameStatus.Playing;

		public SaveGame(Game1 game)
		{
			this.game = game;
		}

		// <local application data>/<assembly name>/SaveGame.xml
		public static string FilePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
									typeof(SaveGame).Assembly.GetName().Name, "SaveGame.xml");
			}
		}

		// a missing file means a new game
		public SaveGameData Load()
		{
			if (!File.Exists(FilePath)) { return new SaveGameData(); }

			using (FileStream stream = File.OpenRead(FilePath))
			{
				return (SaveGameData)serializer.Deserialize(stream);
			}
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			using (FileStream stream = File.Create(FilePath))
			{
				serializer.Serialize(stream, game.SaveGameData);
			}
			Status = SaveGameStatus.Complete;
		}
	}
}
