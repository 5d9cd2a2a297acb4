using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GrappleBoy.Tests
{
	public class TestRoom : Level
	{
		public TestRoom(Game1 game) : base(game, @"
##########
#........#
#........#
#........#
#........#
#........#
#..P...G.#
##########") { }
	}

	public class BlockRoom : Level
	{
		public BlockRoom(Game1 game) : base(game, @"
##########
#........#
#.P......#
#.H......#
#........#
##########") { }
	}

	// solid but for the player's place, and larger than the view
	public class WideRoom : Level
	{
		public WideRoom(Game1 game) : base(game, new string('#', 45) + "\n#." + new string('#', 43) + "\n#P" + new string('#', 43)
			+ "\n" + string.Join("\n", Enumerable.Repeat(new string('#', 45), 22))) { }
	}

	public class PlayerTests
	{
		private static Game1 game { get { return GameHost.Game; } }
		private static GameState_Playing playing { get { return GameState_Playing.GetInstance(game); } }

		private static void play<T>() where T : Level
		{
			GameHost.Run(() =>
			{
				game.SaveGameData = new SaveGameData();
				File.Delete(SaveGame.FilePath);
				game.PlayLevel<T>();
			});
			GameHost.Frames(5);
		}

		// each tile of the current level that holds the value
		private static void forEachTile(int value, Action<int, int> action)
		{
			int[,] grid = game.CurrentLevel.Grid_Collision;
			for (int i = 0; i < grid.GetLength(0); i++)
			{
				for (int j = 0; j < grid.GetLength(1); j++)
				{
					if (grid[i, j] == value) { action(i, j); }
				}
			}
		}

		// puts the player on the goal and waits for the completed menu
		private static void reachGoal()
		{
			GameHost.Run(() => forEachTile(3, (i, j) => Game1.Player.Center = new Vector2(j + 0.5f, i + 0.5f) * Game1.TileSize));
			GameHost.Frames(30);
			Assert.Equal(GameMode.Completed, playing.GameMode);
		}

		[Fact]
		public void JumpLandsAndCountsAFloorTouch()
		{
			play<Level1_50m>();
			float start = Game1.Player.Center.Y;

			GameHost.Press(3, Buttons.A);
			Assert.True(Game1.Player.Center.Y < start - 20);
			GameHost.Frames(60);

			Assert.InRange(Game1.Player.Center.Y, start - 1, start + 1);
			Assert.Equal(1, Game1.Player.TouchedFloorCount);
		}

		[Fact]
		public void HookHoldsOnTheCeilingAndTheRopeShortens()
		{
			play<TestRoom>();
			float start = Game1.Player.Center.Y;

			GameHost.Run(() => VirtualGamePad.Set(Buttons.RightTrigger, Buttons.RightThumbstickUp));
			GameHost.Frames(20);
			GameHost.Run(() => VirtualGamePad.Set(Buttons.RightTrigger, Buttons.RightThumbstickUp, Buttons.LeftThumbstickUp));
			GameHost.Frames(60);
			Assert.True(Game1.Player.Center.Y < start - 64);

			GameHost.Press(60);
			Assert.InRange(Game1.Player.Center.Y, start - 1, start + 1);
		}

		[Fact]
		public void PlayerStandsOnAMovingBlockAndIsCarried()
		{
			play<BlockRoom>();
			Vector2 start = Game1.Player.Center;
			GameHost.Frames(60);

			Assert.InRange(Game1.Player.Center.X - start.X, 100, 130);
			Assert.InRange(Game1.Player.Center.Y, start.Y - 1, start.Y + 3);
		}

		[Fact]
		public void TilesAreDrawnFromTheSpacedTileSetToTheEdgesOfTheView()
		{
			play<WideRoom>();
			Color[] screen = GameHost.Run(() =>
			{
				// 20 tiles a row with 2 px between them: tile 22, the second of the second row, is green
				Color[] tiles = new Color[680 * 68];
				for (int x = 0; x < tiles.Length; x++) { tiles[x] = x >= 680 * 34 && x % 680 >= 34 && x % 680 < 68 ? Color.Lime : Color.Red; }
				game.CurrentLevel.TileSet = new Texture2D(game.GraphicsDevice, 680, 68);
				game.CurrentLevel.TileSet.SetData(tiles);
				forEachTile(1, (i, j) => game.CurrentLevel.Grid_FG[i, j] = 22);

				// the view's edges fall partway across a column and a row
				Game1.Camera.Override(new Vector2(650, 370), 1f, 1f);
				using RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 1280, 720);
				game.GraphicsDevice.SetRenderTarget(target);
				playing.customDraw((SpriteBatch)typeof(Game1).GetField("spriteBatch", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game), new GameTime());
				game.GraphicsDevice.SetRenderTarget(null);
				Color[] pixels = new Color[1280 * 720];
				target.GetData(pixels);
				return pixels;
			});

			Assert.Equal(Color.Lime, screen[360 * 1280 + 640]);
			Assert.Equal(Color.Lime, screen[360 * 1280 + 1275]);
			Assert.Equal(Color.Lime, screen[715 * 1280 + 640]);
		}

		[Fact]
		public void RunningIntoTheGoalCompletesTheLevel()
		{
			play<TestRoom>();
			GameHost.Press(60, Buttons.DPadRight);

			Assert.Equal(GameMode.Completed, playing.GameMode);
		}

		[Fact]
		public void PauseMenuResumesOrLeaves()
		{
			// Start or B resumes, A picks Resume, Level select or Main menu
			foreach (Buttons resume in new[] { Buttons.B, Buttons.Start, Buttons.A })
			{
				play<Level1_50m>();
				GameHost.Press(3, Buttons.Start);
				Assert.Equal(GameMode.Paused, playing.GameMode);
				GameHost.Frames(20);
				GameHost.Press(3, resume);
				Assert.Equal(GameMode.Playing, playing.GameMode);
			}

			GameHost.Press(3, Buttons.Start);
			GameHost.Frames(20);
			GameHost.Press(3, Buttons.DPadDown);
			GameHost.Press(3, Buttons.A);
			Assert.Same(GameState_LevelSelect.GetInstance(game), GameHost.State);

			play<Level1_50m>();
			GameHost.Press(3, Buttons.Start);
			GameHost.Frames(20);
			GameHost.Press(3, Buttons.DPadDown);
			GameHost.Press(3, Buttons.DPadDown);
			GameHost.Press(3, Buttons.A);
			Assert.Same(GameState_MainMenu.GetInstance(game), GameHost.State);
		}

		[Fact]
		public void NextLevelSavesTheTimeAndAwardsThenPlaysOn()
		{
			play<Level1_50m>();

			// 60 frames of a 60 a second game count one second
			float timer = GameHost.Run(() =>
			{
				playing.ResetTimer();
				for (int x = 0; x < 60; x++) { playing.customUpdate(new GameTime(TimeSpan.Zero, game.TargetElapsedTime)); }
				return (float)typeof(GameState_Playing).GetField("levelTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(playing);
			});
			Assert.InRange(timer, 999, 1001);

			reachGoal();
			GameHost.Press(3, Buttons.A);

			Assert.IsType<Level2_100m>(game.CurrentLevel);
			SaveGameData saved = new SaveGame(game).Load();
			Assert.InRange(saved.levelTimes[0], 1, 2000);
			Assert.Equal(1, saved.levelNoGrounds[0]);
			Assert.Equal(0, saved.levelGotItems[0]);
		}

		[Fact]
		public void TutorialGoesOnWithoutSaving()
		{
			play<Tutorial3_SwingAdjust>();
			reachGoal();
			GameHost.Press(3, Buttons.A);

			Assert.IsType<Level1_50m>(game.CurrentLevel);
			Assert.False(File.Exists(SaveGame.FilePath));
		}

		[Fact]
		public void HighScoreKeepsTheLowerTimeAndOnlyEarnedAwards()
		{
			GameHost.Run(() =>
			{
				game.SaveGameData = new SaveGameData();
				game.CurrentLevel = new Level3_150m(game);
				Game1.Player.TouchedFloorCount = 4;

				game.SetHighScore(6000, 2);
				game.SetHighScore(7000, 2);
				Assert.Equal(new[] { 6000, 0, 0 }, new[] { game.SaveGameData.levelTimes[2], game.SaveGameData.levelNoGrounds[2], game.SaveGameData.levelGotItems[2] });

				forEachTile(2, game.CurrentLevel.CollectItem);
				Game1.Player.TouchedFloorCount = 3;

				game.SetHighScore(5000, 2);
				Assert.Equal(new[] { 5000, 1, 1 }, new[] { game.SaveGameData.levelTimes[2], game.SaveGameData.levelNoGrounds[2], game.SaveGameData.levelGotItems[2] });
			});
		}
	}
}
