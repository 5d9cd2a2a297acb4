/*
 * Runs the level select screen, where the player picks one of twenty levels on a scrolling
 * mountain scene. Reset reads the save data to work out which levels are open and which awards
 * were earned, then places the selection on the current level. Each update reads the gamepad
 * against the previous frame's state, moves or repeats the selection, starts a level or goes back
 * to the main menu, and then eases the shared scroll offset toward the chosen row. Every
 * background layer, the flag, the level list and the award icons are drawn at positions built from
 * that one offset, each layer with its own scale, so they move as parallax.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrappleBoy
{
	public class GameState_LevelSelect : GameState
	{
		/// <summary>
		/// Kept as a float so that ItemSelected / MAX_LEVEL is float division; with an int, every
		/// level below 20 would give 0.
		/// </summary>
		private const float MAX_LEVEL = 20f;

		/// <summary>
		/// Milliseconds a direction must be held before the selection starts repeating; later
		/// repeats wait QUICK_MOVE_TIME instead.
		/// </summary>
		private const int NORMAL_MOVE_TIME = 500;
		private const int QUICK_MOVE_TIME = 100;

		/// <summary>
		/// Set on the first GetInstance call and reused after that.
		/// </summary>
		private static GameState_LevelSelect instance;

		////////////////////////////////////////////////////////////////
		//Contents:

		//static:
		private Texture2D controls;
		private Texture2D times;

		private Texture2D levels;

		private Texture2D selector;

		/// <summary>
		/// Night versions of the clouds, drawn over the day ones with SkyAlpha as their alpha.
		/// </summary>
		private Texture2D cloud2_night;
		private Texture2D cloud3_night;

		private Texture2D awards;

		//reg:
		private Texture2D bg_day;
		private Texture2D bg_night;

		private Texture2D bgTrees;
		private Texture2D fgTrees;

		private Texture2D hills;
		private Texture2D mountain;

		private Texture2D cloud2_day;
		private Texture2D cloud3_day;

		private Texture2D sun;
		private Texture2D moon;

		private Texture2D flag;
		
		////////////////////////////////////////////////////////////////
		//Members:
		private GamePadState gps;
		private GamePadState pgps;

		/// <summary>
		/// Scroll amount in pixels, 74 for each level row. Every drawn layer adds this value times
		/// its own factor to its y position.
		/// </summary>
		private float levelPositionOffset;

		private RenderTarget2D bloomBlurRenderTarget;
		private Texture2D bloomBlurTexture;

		////////////////////////////////////////////////////////////////
		//Properties:

		//selected level
		private int itemSelected;
		/// <summary>
		/// The setter clamps to 0..HighestUnlockedLevel and plays the move sound only when the
		/// value really changes, so pressing against either end is silent.
		/// </summary>
		public int ItemSelected
		{
			get { return itemSelected; }
			set 
			{ 
				if(value < 0) value = 0;
				if(value > HighestUnlockedLevel) value = HighestUnlockedLevel;

				//play sound effect
				if(itemSelected != value)
					game.playSound("s_menuMOVE");

				itemSelected = value; 
			}
		}

		//sky coloring
		private int skyAlpha = 255;
		/// <summary>
		/// Alpha of the night sky and night clouds, clamped to 0..255, so it rises as higher levels
		/// are selected.
		/// </summary>
		public int SkyAlpha
		{
			get { return skyAlpha; }
			set 
			{
				if(value < 0) value = 0;
				if(value > 255) value = 255;
				skyAlpha = value; 
			}
		}

		//Flag position
		private float moveTimer = NORMAL_MOVE_TIME;
		/// <summary>
		/// Starts off screen until updateFlagPos places it.
		/// </summary>
		private Vector2 flagPos = new Vector2(-200f);

		//target times
		public int[] targetTimes = {
									   5000,
									   4500,
									   7500,
									   7500,
									   7500,
									   9500,
									   13500,
									   7000,
									   24000,
									   14000,
									   16000,
									   15000,
									   14000,
									   24000,
									   12000,
									   30000,
									   13000,
									   12000,
									   38000,
									   25000
		                           };
		/// <summary>
		/// Index of the last selectable level, kept in 0..19 by its property. Reset overwrites this
		/// value through updateEverything.
		/// </summary>
		private int highestUnlockedLevel = 4;

		/// <summary>
		/// One entry per level, set to 1 when the saved time is below that level's target time;
		/// customDraw reads it to show the time award.
		/// </summary>
		public int[] levels_beatTarget = new int[20];

		////////////////////////////////////////////////////////////////
		//Methods:

		//////////////////////////////////////////////////
		//constructor
		private GameState_LevelSelect(Game1 game)
			: base(game)
		{
			menuMusic = "M_LSelect";
		}

		//singleton
		public static GameState_LevelSelect GetInstance(Game1 game) 
		{
			if (instance == null)
			{
				// The game passed on later calls is ignored; the first one is kept.
				instance = new GameState_LevelSelect(game);
			}
			return instance;
		}

		//////////////////////////////////////////////////
		//Xna methods
		public override void customLoadContent()
		{
			//Backgrounds
			bg_day = game.Content.Load<Texture2D>("Backgrounds/bg_sky_day");
			bg_night = game.Content.Load<Texture2D>("Backgrounds/bg_sky_night");

			bgTrees = game.Content.Load<Texture2D>("Menus/levSelectBG_bgTrees");
			fgTrees = game.Content.Load<Texture2D>("Menus/levSelectBG_fgTrees");

			mountain = game.Content.Load<Texture2D>("Menus/levSelectBG_mountain");
			hills = game.Content.Load<Texture2D>("Menus/levSelectBG_hills");
			
			cloud2_day = game.Content.Load<Texture2D>("Backgrounds/bg_cloud2");
			cloud2_night = game.Content.Load<Texture2D>("Backgrounds/bg_cloud2_night");

			cloud3_day = game.Content.Load<Texture2D>("Backgrounds/bg_cloud3");
			cloud3_night = game.Content.Load<Texture2D>("Backgrounds/bg_cloud3_night");

			sun = game.Content.Load<Texture2D>("Backgrounds/bg_sunWRays");
			moon = game.Content.Load<Texture2D>("Backgrounds/bg_moon");

			//Content
			flag = game.Content.Load<Texture2D>("Menus/levSelect_flag");
			controls = game.Content.Load<Texture2D>("Menus/levSelect_controls");
			times = game.Content.Load<Texture2D>("Menus/levSelect_times");

			selector = game.Content.Load<Texture2D>("Menus/levSelect_selector");

			levels = game.Content.Load<Texture2D>("Menus/levSelect_allLevels");

			awards = game.Content.Load<Texture2D>("Menus/levSelect_awards");
		}

		//////////////////////////////////////////////////
		//State methods
		public override void Reset()
		{
			//Set the currently unlocked level
			updateEverything();

			//Set which level to display
			if(game.CurrentLevel == null)
			{
				// A null current level or one with no number (a negative result) falls back to the
				// first level.
				ItemSelected = 0;
			}
			else if(game.NumberOfLevel(game.CurrentLevel) < 0)
			{
				ItemSelected = 0;
			}
			else
			{
				ItemSelected = game.NumberOfLevel(game.CurrentLevel);
			}

			//Reset members
			moveTimer = NORMAL_MOVE_TIME;
			// a button still held from the last screen is no new press here
			pgps = GamePad.GetState(Game1.ControllingPlayer);
			// Set directly rather than eased, so the screen opens already scrolled to the
			// selection.
			levelPositionOffset = ItemSelected * 74;

			//Update how bright the sky is
			SkyAlpha = (int)(ItemSelected / MAX_LEVEL * 255) - 32;

			// Needs levelPositionOffset to be set first, because the flag position is built from
			// it.
			updateFlagPos();

			//Start Music
			game.setMusicVolume((float)game.SaveGameData.MusicVolume / 10);
			// Save data keeps the volumes as whole steps; dividing by 10 gives, for example, 7 ->
			// 0.7.
			game.setSFXVolume((float)game.SaveGameData.SFXVolume / 10);

			// Called after all the fields above are set.
			base.Reset();
		}

		//////////////////////////////////////////////////
		//properties
		public int HighestUnlockedLevel
		{
			get { return highestUnlockedLevel; }
			set
			{
				if(value < 0) value = 0;
				// With 20 levels, any count above 19 is cut to 19, so a fully played save still
				// selects a valid index.
				if(value > MAX_LEVEL - 1) value = (int)MAX_LEVEL - 1;

				highestUnlockedLevel = value; 
			}
		}

		//////////////////////////////////////////////////
		//methods
		private void updateEverything()
		{
			// Counts the levels with a saved time above zero. The count itself becomes the highest
			// selectable index, so three played levels make index 3, the fourth level, selectable.
			// The levels counted need not be adjacent ones.
			int unlockedLvl = 0;
			for(int x = 0; x <= MAX_LEVEL - 1; x++)
			{
				if(game.SaveGameData.levelTimes[x] > 0) 
				{
					unlockedLvl++;

					// targetTimes holds one value per level in the same units as levelTimes; a
					// strictly lower saved time earns the time award.
					if(game.SaveGameData.levelTimes[x] < targetTimes[x])
					{
						levels_beatTarget[x] = 1;
					}
				}
			}
			HighestUnlockedLevel = unlockedLvl;

			// A saved time on all 20 levels counts as beating the game.
			if(unlockedLvl >= MAX_LEVEL)
			{
				Game1.Player.BeatGame = true;

				//count the item and no-ground awards of all levels
				int awardCount = 0;
				for(int x = 0; x <= MAX_LEVEL - 1; x++)
				{
					if(game.SaveGameData.levelGotItems[x] > 0) awardCount++;

					if(game.SaveGameData.levelNoGrounds[x] > 0) awardCount++;

				}
				// Each level can give two awards here (items and no grounds), so 40 means every
				// one was earned. Below 40, HardMode keeps whatever value it had.
				if(awardCount >= MAX_LEVEL * 2)
				{
					Game1.HardMode = false;
				}
			}
			else
			{
				Game1.Player.BeatGame = false;
				// Without a time on every level, both flags are set here on each Reset.
				Game1.HardMode = true;
			}
		}

		/// <summary>
		/// Reads input as edges: a press counts only when this frame is past the 0.25 stick
		/// threshold or the button is down while the previous frame was not. Up moves to a higher
		/// level index.
		/// </summary>
		public override void customUpdate(GameTime gameTime)
		{
			//
			//Input Data:
			//
			gps = GamePad.GetState(Game1.ControllingPlayer);
			
			//check for input
			if(gps.ThumbSticks.Left.Y > 0.25f && pgps.ThumbSticks.Left.Y <= 0.25f
				|| gps.DPad.Up == ButtonState.Pressed && pgps.DPad.Up != ButtonState.Pressed)
			{
				ItemSelected++;
			}

			if(gps.ThumbSticks.Left.Y < -0.25f && pgps.ThumbSticks.Left.Y >= -0.25f
				|| gps.DPad.Down == ButtonState.Pressed && pgps.DPad.Down != ButtonState.Pressed)
			{
				ItemSelected--;
			}

			//hold to scroll
			if(gps.ThumbSticks.Left.Y > 0.25f && pgps.ThumbSticks.Left.Y > 0.25f
				|| gps.DPad.Up == ButtonState.Pressed && pgps.DPad.Up == ButtonState.Pressed)
			{
				// Holding runs down the timer. The first repeat comes after 500 ms and each later
				// one after 100 ms. On the first frame of a press this branch does not run,
				// because pgps is not yet held, so the else branch resets the timer to 500.
				moveTimer -= gameTime.ElapsedGameTime.Milliseconds;
				if(moveTimer <= 0)
				{
					ItemSelected += 1;
					moveTimer = QUICK_MOVE_TIME;
				}
			}
			else if(gps.ThumbSticks.Left.Y < -0.25f && pgps.ThumbSticks.Left.Y < -0.25f
				|| gps.DPad.Down == ButtonState.Pressed && pgps.DPad.Down == ButtonState.Pressed)
			{
				moveTimer -= gameTime.ElapsedGameTime.Milliseconds;
				if(moveTimer <= 0)
				{
					ItemSelected -= 1;
					moveTimer = QUICK_MOVE_TIME;
				}
			}
			else
			{
				// Letting go of both directions re-arms the long first delay.
				moveTimer = NORMAL_MOVE_TIME;
			}

			//selecting a level
			if(gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A != ButtonState.Pressed
				|| gps.Buttons.Start == ButtonState.Pressed && pgps.Buttons.Start != ButtonState.Pressed)
			{
				//Switch to game scene
				switch (ItemSelected)
				{
					// ItemSelected always lies in 0..19 because of its clamp, so one case always
					// matches.
					case 0: game.PlayLevel<Level1_50m>(); break;
					case 1: game.PlayLevel<Level2_100m>(); break;
					case 2: game.PlayLevel<Level3_150m>(); break;
					case 3: game.PlayLevel<Level4_200m>(); break;
					case 4: game.PlayLevel<Level5_250m>(); break;
					case 5: game.PlayLevel<Level6_300m>(); break;
					case 6: game.PlayLevel<Level7_350m>(); break;
					case 7: game.PlayLevel<Level8_400m>(); break;
					case 8: game.PlayLevel<Level9_450m>(); break;
					case 9: game.PlayLevel<Level10_500m>(); break;
					case 10: game.PlayLevel<Level11_550m>(); break;
					case 11: game.PlayLevel<Level12_600m>(); break;
					case 12: game.PlayLevel<Level13_650m>(); break;
					case 13: game.PlayLevel<Level14_700m>(); break;
					case 14: game.PlayLevel<Level15_750m>(); break;
					case 15: game.PlayLevel<Level16_800m>(); break;
					case 16: game.PlayLevel<Level17_850m>(); break;
					case 17: game.PlayLevel<Level18_900m>(); break;
					case 18: game.PlayLevel<Level19_950m>(); break;
					case 19: game.PlayLevel<Level20_1000m>(); break;
				}

				game.playSound("s_menuOK");
			}

			//Return to menu
			if(gps.Buttons.B == ButtonState.Pressed && pgps.Buttons.B != ButtonState.Pressed
				|| gps.Buttons.Back == ButtonState.Pressed && pgps.Buttons.Back != ButtonState.Pressed)
			{
				// Goes to the main menu's shared instance.
				game.ChangeGameState(GameState_MainMenu.GetInstance(game));

				game.playSound("s_menuBACK");
			}

			//Prevent out of bounds
			ItemSelected = ItemSelected;

			// Stored last, so the next frame's edge checks compare against this frame.
			pgps = gps;

			//
			//Animate Objects:
			//
			levelPositionOffset = MathHelper.Lerp(levelPositionOffset, ItemSelected * 74, 0.15f);
			//Update how bright the sky is
			SkyAlpha = (int)(ItemSelected / MAX_LEVEL * 255) - 32;

			updateFlagPos();
		}
		
		/// <summary>
		/// Each case adds a fixed point on the mountain image to the mountain's drawn position
		/// (584, -35 + offset * 0.2). The flag therefore scrolls with the mountain layer and sits
		/// on the path mark for the selected level.
		/// </summary>
		private void updateFlagPos()
		{
			switch (ItemSelected)
			{
				//start positions
				case 0: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(223, 461); break;
				case 1: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(287, 444); break;
				case 2: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(353, 458); break;
				case 3: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(409, 437); break;
				case 4: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(484, 433); break;
				case 5: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(506, 399); break;
				case 6: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(460, 378); break;
				case 7: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(397, 382); break;
				case 8: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(344, 381); break;
				case 9: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(280, 358); break;
				case 10: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(320, 313); break;
				case 11: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(383, 304); break;
				case 12: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(447, 300); break;
				case 13: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(484, 269); break;
				case 14: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(432, 236); break;
				case 15: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(362, 223); break;
				case 16: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(351, 182); break;
				case 17: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(407, 162); break;
				case 18: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(429, 112); break;
				case 19: flagPos = new Vector2(584, -35 + levelPositionOffset * 0.2f) + new Vector2(397, 77); break;
			}
		}

		public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
		{
			////////////////////////////////////////////////////////
			//Background
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
								SamplerState.PointClamp, DepthStencilState.None,
								RasterizerState.CullNone);

			//static
			spriteBatch.Draw(bg_day, new Rectangle(0, 0, 1280, 720), Color.White);
			// The night sky is laid over the full day sky, so SkyAlpha blends from day at low
			// levels toward night at high ones.
			spriteBatch.Draw(bg_night, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, SkyAlpha));

			//sun and moon
			spriteBatch.Draw(sun, new Vector2(300, -300 + levelPositionOffset * 0.75f), Color.White);
			spriteBatch.Draw(moon, new Vector2(350, -675 + levelPositionOffset * 0.5f), Color.White);

			//clouds (lowest)
			spriteBatch.Draw(cloud2_day, new Vector2(216, -120 + levelPositionOffset * 0.125f), Color.White);
			spriteBatch.Draw(cloud2_night, new Vector2(216, -120 + levelPositionOffset * 0.125f), new Color(255,255,255,SkyAlpha));

			spriteBatch.Draw(cloud3_day, new Vector2(1, -160 + levelPositionOffset * 0.175f), Color.White);
			spriteBatch.Draw(cloud3_night, new Vector2(1, -160 + levelPositionOffset * 0.175f), new Color(255,255,255,SkyAlpha));

			//higher bg's
			spriteBatch.Draw(bgTrees, new Vector2(0, 467 + levelPositionOffset * 0.14f), Color.White);

			spriteBatch.Draw(hills, new Vector2(0, 528 + levelPositionOffset * 0.17f), Color.White);

			// Drawn at the same base that updateFlagPos uses for the flag.
			spriteBatch.Draw(mountain, new Vector2(584, -35 + levelPositionOffset * 0.2f), Color.White);

			//Flag - below mountain, highest fg
			spriteBatch.Draw(fgTrees, new Vector2(0, 528 + levelPositionOffset * 0.4f), Color.White);
			// The flag is drawn with origin (72, 88), so flagPos marks that point of the texture
			// and not its top left corner.
			spriteBatch.Draw(flag, flagPos, null, Color.White, 0f, new Vector2(72,88), 1f, SpriteEffects.None, 0);

			//clouds (higher)
			spriteBatch.Draw(cloud3_day, new Vector2(528, -35 + levelPositionOffset * 0.225f), Color.White);
			spriteBatch.Draw(cloud3_night, new Vector2(528, -35 + levelPositionOffset * 0.225f), new Color(255, 255, 255, SkyAlpha));

			spriteBatch.Draw(cloud2_day, new Vector2(971, -188 + levelPositionOffset * 0.275f), Color.White);
			spriteBatch.Draw(cloud2_night, new Vector2(971, -188 + levelPositionOffset * 0.275f), new Color(255, 255, 255, SkyAlpha));

			spriteBatch.End();

			////////////////////////////////////////////////////////
			//Content
			//Controls, Highscore, Selector
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
								SamplerState.PointClamp, DepthStencilState.None,
								RasterizerState.CullNone);

			// From here on, items are fixed screen content that does not scroll.
			spriteBatch.Draw(controls, new Vector2(730, 73), Color.White);
			spriteBatch.Draw(times, new Vector2(636, 477), Color.White);

			// Shows the best saved time and the target time of the selected level, both converted
			// by game.convertMillisecondsToTime.
			game.DrawStringCentered(game.convertMillisecondsToTime(game.SaveGameData.levelTimes[ItemSelected]),
									new Vector2(1005, 540), new Color(192, 192, 192));

			game.DrawStringCentered(game.convertMillisecondsToTime(targetTimes[ItemSelected]),
									new Vector2(1005, 600), new Color(192, 192, 192));

			//Mask for levels - (Cropped where highestUnlockedLvl shows)
			spriteBatch.Draw(levels, new Vector2(191, -973 + levelPositionOffset + (74 * 20)),
				new Rectangle(0, (74 * 20) - ((HighestUnlockedLevel + 1) * 74), 370, (HighestUnlockedLevel + 1) * 74), Color.White, 0f,
				new Vector2(0, (HighestUnlockedLevel + 1) * 74), Vector2.One, SpriteEffects.None, 0);

			//Draw awards, times, and levels
			for(int x = 0; x <= MAX_LEVEL - 1; x++)
			{
				//items
				if(game.SaveGameData.levelGotItems[x] > 0)
				{
					// Row x of the award icons is centred on y = 507 + offset - 55 - 74x, matching
					// the level strip. The three awards sit in columns at x 392, 442 and 492, and
					// each one uses its own slice of the awards sheet.
					spriteBatch.Draw(awards, new Vector2(141, -973 + levelPositionOffset + 1480) + 
						new Vector2(251, -55 - (x * 74)), new Rectangle(0, 0, 50, 47), new Color(255, 255, 255, 192));
				}

				//time target
				if(levels_beatTarget[x] == 1)
				{
					spriteBatch.Draw(awards, new Vector2(191, -973 + levelPositionOffset + 1480) + 
						new Vector2(251, -55 - (x * 74)), new Rectangle(50, 0, 48, 47), new Color(255, 255, 255, 192));
				}

				//no grounds
				if(game.SaveGameData.levelNoGrounds[x] > 0)
				{
					spriteBatch.Draw(awards, new Vector2(241, -973 + levelPositionOffset + 1480) + 
						new Vector2(251, -55 - (x * 74)), new Rectangle(100, 0, 47, 47), new Color(255, 255, 255, 192));
				}
			}
				
			//Selector
			spriteBatch.Draw(selector, new Vector2(100, 423), Color.White);

			spriteBatch.End();
		}
	}
}
