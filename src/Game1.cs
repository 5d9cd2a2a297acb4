/*
 * Holds the state the whole game shares (player, camera, hard mode, controlling pad), runs the
 * current screen each frame, builds levels by type in one fixed order, records times and awards,
 * and plays sound and music. The constructor loads the save and applies its volumes before any
 * content exists. LoadContent creates the player and the three screens, then opens the main menu.
 * PlayLevel clears the old entities, builds the level, which adds its own entities, resets
 * everything against it, and then switches to the playing screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace GrappleBoy
{
	public class Game1 : Game
	{
		public const int TileSize = 32;

		/// <summary>
		/// Created in LoadContent; its Reset reads CurrentLevel, so it can only run once a level
		/// exists.
		/// </summary>
		public static Player Player;
		public static Camera Camera = new Camera();
		public static bool HardMode = true;
		public static PlayerIndex ControllingPlayer = PlayerIndex.One;

		// the tutorials (numbered -1, -2, -3), then the numbered levels (0..19), in the order they are played
		private static readonly Type[] levelOrder = {
			typeof(Tutorial1_MoveJump), typeof(Tutorial2_LaunchAim), typeof(Tutorial3_SwingAdjust),
			typeof(Level1_50m), typeof(Level2_100m), typeof(Level3_150m), typeof(Level4_200m), typeof(Level5_250m),
			typeof(Level6_300m), typeof(Level7_350m), typeof(Level8_400m), typeof(Level9_450m), typeof(Level10_500m),
			typeof(Level11_550m), typeof(Level12_600m), typeof(Level13_650m), typeof(Level14_700m), typeof(Level15_750m),
			typeof(Level16_800m), typeof(Level17_850m), typeof(Level18_900m), typeof(Level19_950m), typeof(Level20_1000m)
		};
		/// <summary>
		/// The first three entries of levelOrder; NumberOfLevel gives them negative numbers.
		/// </summary>
		private const int TUTORIAL_COUNT = 3;

		private GraphicsDeviceManager graphics;
		private SpriteBatch spriteBatch;
		private SpriteFont font;
		private GameState gameState;

		private SoundEffectInstance music;
		/// <summary>
		/// playMusic compares against this, so switching between screens that share a track does
		/// not restart it.
		/// </summary>
		private string musicName;
		private float musicVolume = 1f;
		private float sfxVolume = 1f;

		public Level CurrentLevel;
		public SaveGameData SaveGameData;
		public SaveGame SaveGame;
		public Texture2D Empty;

		public Game1()
		{
			graphics = new GraphicsDeviceManager(this);
			graphics.PreferredBackBufferWidth = 1280;
			graphics.PreferredBackBufferHeight = 720;
			Content.RootDirectory = "Content";

			SaveGame = new SaveGame(this);
			SaveGameData = SaveGame.Load();
			// The save stores volumes 0..10, so 7 becomes 0.7; no track plays yet, so only the
			// stored volume changes.
			setMusicVolume(SaveGameData.MusicVolume / 10f);
			setSFXVolume(SaveGameData.SFXVolume / 10f);
		}

		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			font = Content.Load<SpriteFont>("Fonts/font");

			// A 1x1 white texture that is tinted and stretched into plain rectangles, such as
			// particles and the rope.
			Empty = new Texture2D(GraphicsDevice, 1, 1);
			Empty.SetData(new[] { Color.White });

			Player = new Player(this);

			// Each screen is created and loads its content once here; ChangeGameState only resets
			// it later.
			GameState_MainMenu.GetInstance(this).customLoadContent();
			GameState_LevelSelect.GetInstance(this).customLoadContent();
			GameState_Playing.GetInstance(this).customLoadContent();

			ChangeGameState(GameState_MainMenu.GetInstance(this));
		}

		protected override void Update(GameTime gameTime)
		{
			if (IsActive) { gameState.customUpdate(gameTime); }
			else { gameState.minimalUpdate(gameTime); }

			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.Black);
			gameState.customDraw(spriteBatch, gameTime);

			base.Draw(gameTime);
		}

		public void ChangeGameState(GameState state)
		{
			gameState = state;
			// Reset runs after the switch, so a screen's music starts when it is entered.
			gameState.Reset();
		}

		public void PlayLevel<T>() where T : Level
		{
			PlayLevel(typeof(T));
		}

		private void PlayLevel(Type levelType)
		{
			// the level adds its entities as it builds
			EntityFactory.Entities.Clear();
			// Uses the level constructor that takes a Game1; clearing first drops the previous
			// level's blocks.
			CurrentLevel = (Level)Activator.CreateInstance(levelType, this);

			// Must follow construction, because Player.Reset reads the new level's PlayerStart.
			Player.Reset();
			foreach (Entity entity in EntityFactory.Entities) { entity.Reset(); }
			// Set directly rather than eased, so the camera does not sweep from the last level.
			Camera.Position = Player.Center;

			SaveGame.Status = SaveGameStatus.Playing;
			ChangeGameState(GameState_Playing.GetInstance(this));
		}

		// after the last tutorial comes level 1, after the last level the level select
		public void PlayNextLevel()
		{
			// For example, Tutorial3 at index 2 leads to index 3 (Level1); Level20 at 22 gives 23,
			// which equals the length.
			int next = Array.IndexOf(levelOrder, CurrentLevel.GetType()) + 1;

			if (next < levelOrder.Length) { PlayLevel(levelOrder[next]); }
			else { ChangeGameState(GameState_LevelSelect.GetInstance(this)); }
		}

		public int NumberOfLevel(Level level)
		{
			int index = Array.IndexOf(levelOrder, level.GetType());
			// Indexes 0..2 become -1..-3; indexes 3..22 become 0..19, which match the 20 slots of
			// SaveGameData.
			return index < TUTORIAL_COUNT ? -(index + 1) : index - TUTORIAL_COUNT;
		}

		public void SetHighScore(int time, int level)
		{
			// 0 marks a level not yet finished, so any time replaces it; otherwise only a faster
			// time does.
			if (SaveGameData.levelTimes[level] == 0 || time < SaveGameData.levelTimes[level])
			{
				SaveGameData.levelTimes[level] = time;
			}

			// Awards are only ever set, never cleared, so one good run keeps them.
			if (Player.TouchedFloorCount <= 3) { SaveGameData.levelNoGrounds[level] = 1; }
			if (CurrentLevel.ItemsLeft == 0) { SaveGameData.levelGotItems[level] = 1; }
		}

		// e.g. 83450 -> "1:23.45"
		public string convertMillisecondsToTime(float milliseconds)
		{
			int hundredths = (int)(milliseconds / 10);
			// Minutes do not wrap into hours: 3700000 ms gives 370000 hundredths, which is
			// "61:40.00".
			return string.Format("{0}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
		}

		// draws into the sprite batch that the state's draw has begun
		public void DrawStringCentered(string text, Vector2 position, Color color)
		{
			// Subtracting half the measured size makes the position the centre of the text.
			spriteBatch.DrawString(font, text, position - font.MeasureString(text) / 2, color);
		}

		public void playSound(string name)
		{
			// Plays at sfxVolume with no pitch shift and centred pan; the volume is read on each
			// call.
			Content.Load<SoundEffect>("Sounds/" + name).Play(sfxVolume, 0f, 0f);
		}

		public void playMusic(string name)
		{
			if (name == musicName) { return; }

			// The old instance is stopped before its reference is replaced.
			if (music != null) { music.Stop(); }
			music = Content.Load<SoundEffect>("Music/" + name).CreateInstance();
			music.IsLooped = true;
			music.Volume = musicVolume;
			music.Play();
			musicName = name;
		}

		public void setMusicVolume(float volume)
		{
			musicVolume = MathHelper.Clamp(volume, 0f, 1f);
			// A track that is playing picks up the new volume at once.
			if (music != null) { music.Volume = musicVolume; }
		}

		public void setSFXVolume(float volume)
		{
			sfxVolume = MathHelper.Clamp(volume, 0f, 1f);
		}
	}
}
