/*
 * Runs the in-level screen: each frame it either advances the level or animates a pause or
 * level-complete overlay, and it draws the world plus that overlay. GameMode picks the branch in
 * customUpdate. customUpdate moves the bar, fade and menu positions toward targets, and customDraw
 * reads those values to place sprites. Pause, UnPause, CompleteLevel and the selection methods are
 * public entry points that change GameMode or ItemSelected between frames. After a completed level
 * is confirmed, MakeSelection saves the score and sets levelSelectOnCompleted, and customUpdate
 * later reads that flag to choose the next state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrappleBoy
{
	public enum GameMode { Playing, Paused, Completed }

	public class GameState_Playing : GameState
	{
		/// <summary>
		/// Height in pixels of each letterbox bar; blackBarPos runs from MIN_BLACKBAR_POS (bars
		/// hidden) to this value (bars fully in).
		/// </summary>
		private const int MAX_BLACKBAR_POS = 144;
		private const int MIN_BLACKBAR_POS = 0;

		/// <summary>
		/// Alpha change per frame for the full-screen dim. Going from 0 to MAX_FADE takes 18
		/// frames: 17 steps reach 136, and the 18th reaches 144, which is clamped to 140.
		/// </summary>
		private const int FADE_SPEED = 8;
		private const int MAX_FADE = 140;
		private const int MIN_FADE = 0;

		/// <summary>
		/// Fraction of the remaining distance covered each frame. Moving the bars from 0 toward 144
		/// gives 21.6, then about 40, then about 55, slowing as it nears the target.
		/// </summary>
		private const float LERP_SPEED = 0.15f;

		/// <summary>
		/// The single shared instance, created lazily by GetInstance.
		/// </summary>
		private static GameState_Playing instance;
		private RenderTarget2D bloomBlurRenderTarget;
		private Texture2D bloomBlurTexture;

		public GameMode GameMode;
		private bool showTimer = true;

		// TUTORIALS
		private Texture2D tut1;
		private Texture2D tut2;
		private Texture2D tut3;

		// MENU ANIMATIONS
		#region Animations
		private Vector2 P_WORD_POS_IN = new Vector2(180, 106);		//in	| pword
		private Vector2 P_WORD_POS_OUT = new Vector2(180, -300);	//out	| pword

		private Vector2 C_WORD_POS_IN = new Vector2(124, 55);		//in	| cword
		private Vector2 C_WORD_POS_OUT = new Vector2(124, -400);	//out	| cword

		private Vector2 P_PLAYER_POS_IN = new Vector2(221, 292);	//in	| player
		private Vector2 P_PLAYER_POS_OUT = new Vector2(-300, 292);	//out	| player

		private Vector2 BOTH_MENU_POS_IN = new Vector2(644, 289);	//in |	pmenu | cmenu
		private Vector2 BOTH_MENU_POS_OUT = new Vector2(1350, 289);	//out	| pmenu | cmenu
		#endregion

		// these are the variables that get changed each frame, they appear off-screen because they are "waiting in the wings" for a transition
		#region WaitingInWings
		private Vector2 pWordPos		= new Vector2(180, -256f);
		private Vector2 desiredPWordPos	= new Vector2(180, -256f);

		private Vector2 pMenuPos		= new Vector2(-256, 292);
		private Vector2 desiredPMenuPos	= new Vector2(-256, 292);

		private Vector2 pPlayerPos		= new Vector2(1300, 289);
		private Vector2 desiredPPlayerPos	= new Vector2(1300, 289);

		private Vector2 cWordPos		= new Vector2(0, 0);
		private Vector2 desiredCWordPos	= new Vector2(0, 0);

		private Vector2 cMenuPos		= new Vector2(180, -256f);
		private Vector2 desiredCMenuPos	= new Vector2(180, -256f);
		#endregion

		// texts
		private Texture2D pArrow;
		private Texture2D pMenu;
		private Texture2D pPlayer;
		private Texture2D pWordPause;

		private Texture2D cMenu;
		private Texture2D cWordComplete;
		private Texture2D cPanel;
		private Texture2D cNewRecord;
		private Texture2D cAwesome;

		private Texture2D playingPanel;
		private Texture2D showHide;

		private float blackBarPos = MIN_BLACKBAR_POS;
		private float desiredBlackBarPos = MIN_BLACKBAR_POS;
		private int blacknessAlpha = MIN_FADE;

		private int itemSelected = 0;
		private float levelTimer = 0;
		private bool levelSelectOnCompleted = false;
		
		/// <summary>
		/// Every caller shares one object, so fields such as levelTimer and GameMode persist
		/// between visits until Reset is called.
		/// </summary>
		public static GameState_Playing GetInstance(Game1 game)
		{
			if (instance == null)
			{
				instance = new GameState_Playing(game);
			}

			return instance;
		}

		private GameState_Playing(Game1 game) : base(game) { }





		/// <summary>
		/// A very important variable for the pause screen, it controls which word is highlighted. If the arrow is currently next to 
		/// "Resume", then ItemSelected should be equal to 0. If the arrow is currently next to the second option, then itemSelected should be equal to 1.
		/// Change this variable as you wish, in order to move up and down the menu.
		/// </summary>
		public int ItemSelected
		{
			// makes sure you aren't selecting an item out-of-bounds
			get { return itemSelected; }
			// The range is [1,2] when Completed and [0,2] otherwise. In Completed mode,
			// SelectionUp from 1 tries 0 and is clamped back to 1, so the arrow can never point at
			// the Resume slot.
			set
			{
				// when the game is complete, you don't want to select the resume menu option
				if (GameMode == GameMode.Completed)
				{
					if (value < 1) { value = 1; }
				}

				// only worry about the pause menu options
				else if (value < 0) { value = 0; }

				// set a max
				if (value > 2) { value = 2; }
				
				// finally, store this value
				itemSelected = value;
			}
		}





		public override void customLoadContent()
		{
			// tutorial text graphics
			#region Tutorials
			tut1 = game.Content.Load<Texture2D>("Sprites/Tutorials/tut1_moveJump");
			tut2 = game.Content.Load<Texture2D>("Sprites/Tutorials/tut2_launchAim");
			tut3 = game.Content.Load<Texture2D>("Sprites/Tutorials/tut3_swingAdjust");
			#endregion
			
			// menu graphics
			pArrow = game.Content.Load<Texture2D>("Menus/paused_arrow");
			pMenu = game.Content.Load<Texture2D>("Menus/paused_menu");
			pPlayer = game.Content.Load<Texture2D>("Menus/paused_player");
			pWordPause = game.Content.Load<Texture2D>("Menus/paused_wordPause");

			cMenu = game.Content.Load<Texture2D>("Menus/completed_menu");
			cWordComplete = game.Content.Load<Texture2D>("Menus/completed_wordComplete");
			cPanel = game.Content.Load<Texture2D>("Menus/completed_panel");
			cNewRecord = game.Content.Load<Texture2D>("Menus/completed_newRecord");
			cAwesome = game.Content.Load<Texture2D>("Menus/completed_awesome");

			// playing graphics
			playingPanel = game.Content.Load<Texture2D>("Menus/playing_panel");
			showHide = game.Content.Load<Texture2D>("Menus/playing_showHide");
		}

		/// <summary>
		/// Snaps the bars, fade and overlay sprites straight to their hidden values instead of
		/// animating them. The desired positions are not touched here because customUpdate sets
		/// them again every frame.
		/// </summary>
		public override void Reset()
		{
			// clear any remains of a paused or completed scene
			GameMode = GameMode.Playing;
			// GameMode is set first so this assignment is clamped with the Playing rules and stays
			// 0.
			ItemSelected = 0;

			// set blackBarPos off screen
			blackBarPos = MIN_BLACKBAR_POS;
			blacknessAlpha = MIN_FADE;

			// set item menu off screen
			pWordPos = P_WORD_POS_OUT;
			pPlayerPos = P_PLAYER_POS_OUT;
			pMenuPos = BOTH_MENU_POS_OUT;

			// set complete menu off screen
			cWordPos = C_WORD_POS_OUT;
			cMenuPos = BOTH_MENU_POS_OUT;

			ResetTimer();
		}



		// only minimalUpdate the background
		public override void minimalUpdate(GameTime gameTime)
		{
			// Only the camera and the level advance here. The player, entities and particles stay
			// frozen.
			Game1.Camera.customUpdate(Game1.Player.Center);
			game.CurrentLevel.customUpdate(gameTime);
		}

		public override void customUpdate(GameTime gameTime)
		{
			// reaffirm ItemSelected for safety
			ItemSelected = ItemSelected;

			// playing
			if (GameMode == GameMode.Playing)
			{
				// clock
				levelTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

				// black bars
				desiredBlackBarPos = MIN_BLACKBAR_POS;

				// black bg
				if (blacknessAlpha > MIN_FADE)
				{
					// The dim fades out gradually, and the clamp keeps the value at exactly
					// MIN_FADE.
					blacknessAlpha -= FADE_SPEED;
					if (blacknessAlpha <= MIN_FADE) { blacknessAlpha = MIN_FADE; }
				}

				// displayInfo	( pWord | pPlayer | pMenu | cWord | cMenu )
				desiredPMenuPos = BOTH_MENU_POS_OUT;
				desiredCMenuPos = BOTH_MENU_POS_OUT;
				desiredPPlayerPos = P_PLAYER_POS_OUT;
				desiredPWordPos = P_WORD_POS_OUT;
				desiredCWordPos = C_WORD_POS_OUT;

				// reset the menu selection
				ItemSelected = 0;

				// Refreshed before the entity loop and again after it, so the loop below and the
				// draw pass each use an updated active set.
				EntityFactory.RefreshActiveEntities();

				// The player updates before the camera, so the camera follows this frame's player
				// position.
				Game1.Player.customUpdate(gameTime);
				Game1.Camera.customUpdate(Game1.Player.Center);

				game.CurrentLevel.customUpdate(gameTime);

				foreach (Entity entity in EntityFactory.ActiveEntities) { entity.customUpdate(gameTime); }
				foreach (Particle particle in ParticleFactory.GetActiveParticles()) { particle.customUpdate(gameTime); }

				EntityFactory.RefreshActiveEntities();
			}

			// paused
			else if (GameMode == GameMode.Paused)
			{
				// black bars
				desiredBlackBarPos = MAX_BLACKBAR_POS;

				// black bg
				if (blacknessAlpha < MAX_FADE)
				{
					// The player gets pausedUpdate only once the fade has reached MAX_FADE,
					// because the else binds to this if.
					blacknessAlpha += FADE_SPEED;
					if (blacknessAlpha >= MAX_FADE) { blacknessAlpha = MAX_FADE; }
				}

				// player update
				else { Game1.Player.pausedUpdate(gameTime); }

				// displayInfo	( pWord | pPlayer | pMenu | cWord | cMenu )
				desiredPMenuPos = BOTH_MENU_POS_IN;
				desiredCMenuPos = BOTH_MENU_POS_OUT;
				desiredPPlayerPos = P_PLAYER_POS_IN;
				desiredPWordPos = P_WORD_POS_IN;
				desiredCWordPos = C_WORD_POS_OUT;
			}

			// completed
			else
			{
				// black bars
				desiredBlackBarPos = MAX_BLACKBAR_POS;

				// black bg
				if (blacknessAlpha < MAX_FADE)
				{
					blacknessAlpha += FADE_SPEED;
					if (blacknessAlpha >= MAX_FADE) { blacknessAlpha = MAX_FADE; }
				}

				// player update
				else if (game.SaveGame.Status == SaveGameStatus.Playing) { Game1.Player.completedUpdate(gameTime); }
				else if (game.SaveGame.Status == SaveGameStatus.Complete) { 
					if (levelSelectOnCompleted) 
					{ 
						game.ChangeGameState(GameState_LevelSelect.GetInstance(game)); 
					}
					else
					{
						game.PlayNextLevel();
					}					
				}

				// displayInfo	( pWord | pPlayer | pMenu | cWord | cMenu )
				desiredPMenuPos = BOTH_MENU_POS_OUT;
				desiredCMenuPos = BOTH_MENU_POS_IN;
				desiredPPlayerPos = P_PLAYER_POS_OUT;
				desiredPWordPos = P_WORD_POS_OUT;
				desiredCWordPos = C_WORD_POS_IN;

				Game1.Camera.customUpdate(Game1.Player.Center);
				// The camera is updated normally first and then overridden with the player's
				// centre, so the completed view stays on the player.
				Game1.Camera.Override(Game1.Player.Center, 1.5f, 0.04f);
			}

			// lerp the black bars up and down
			blackBarPos = MathHelper.Lerp(blackBarPos, desiredBlackBarPos, LERP_SPEED);

			// lerp the paused/completed window on/off-screen
			pWordPos	= Vector2.Lerp(pWordPos, desiredPWordPos, LERP_SPEED);
			pPlayerPos	= Vector2.Lerp(pPlayerPos, desiredPPlayerPos, LERP_SPEED);
			pMenuPos	= Vector2.Lerp(pMenuPos, desiredPMenuPos, LERP_SPEED);

			// The pause and complete sprites are both always moved and drawn. Hiding one set just
			// means easing it to its off-screen target.
			cWordPos	= Vector2.Lerp(cWordPos, desiredCWordPos, LERP_SPEED);
			cMenuPos	= Vector2.Lerp(cMenuPos, desiredCMenuPos, LERP_SPEED);
		}

		/// <summary>
		/// Draws in two batches: the world in camera space, then the overlays in fixed screen
		/// space. Immediate sort mode draws in call order, so later calls appear on top: background
		/// layers, background tiles, entities, player, particles, foreground tiles, and then the
		/// overlays.
		/// </summary>
		public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
		{
			//////////////////////////////////////////////////////////////////////////////////////
			//////////////////////////////////////////////////////////////////////////////////////
			////////////////////////////// with camera transform /////////////////////////////////

			spriteBatch.Begin(
					SpriteSortMode.Immediate,
					BlendState.NonPremultiplied,
					SamplerState.PointClamp,
					DepthStencilState.None, RasterizerState.CullNone,
					null,
					Game1.Camera.getTransformation()
			);

			foreach (Background background in game.CurrentLevel.Backgrounds) {
				background.customDraw(spriteBatch);
			}

			// The tile sheet has 2 pixels of spacing between cells, so the spaced variant is used
			// for both tile layers.
			drawSpacedTiles(spriteBatch, game.CurrentLevel.Grid_BG, game.CurrentLevel.TileSet, 2);
			
			foreach (Entity entity in EntityFactory.ActiveEntities) { entity.customDraw(spriteBatch); }
			Game1.Player.customDraw(spriteBatch);

			foreach (Particle particle in ParticleFactory.GetActiveParticles())	{ particle.customDraw(spriteBatch); }
			
			drawSpacedTiles(spriteBatch, game.CurrentLevel.Grid_FG, game.CurrentLevel.TileSet, 2);
			
			spriteBatch.End();

			//////////////////////////////////////////////////////////////////////////////////////
			//////////////////////////////////////////////////////////////////////////////////////
			//////////////////////////////// with no transform ///////////////////////////////////

			spriteBatch.Begin(
					SpriteSortMode.Immediate,
					BlendState.NonPremultiplied,
					SamplerState.PointClamp,
					DepthStencilState.None, RasterizerState.CullNone
			);

			// draw black background
			spriteBatch.Draw(game.Empty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, blacknessAlpha));

			// draw black bars
			spriteBatch.Draw(game.Empty, new Rectangle(0, (int)(-MAX_BLACKBAR_POS + blackBarPos), 1280, MAX_BLACKBAR_POS), Color.Black);
			spriteBatch.Draw(game.Empty, new Rectangle(0, (int)(720 - blackBarPos), 1280, MAX_BLACKBAR_POS), Color.Black);

			// draw level complete/pause menu
			spriteBatch.Draw(pWordPause, pWordPos, Color.White);
			spriteBatch.Draw(pPlayer, pPlayerPos, Color.White);
			spriteBatch.Draw(pMenu, pMenuPos, Color.White);

			spriteBatch.Draw(cWordComplete, cWordPos, Color.White);
			spriteBatch.Draw(cMenu, cMenuPos, Color.White);

			// draw tutorials or timer
			if (GameMode == GameMode.Playing)
			{
				// tutorials
				int levelNumber = game.NumberOfLevel(game.CurrentLevel);
				if(levelNumber < 0)
				{
					switch (levelNumber)
					{
						case -1: 
							spriteBatch.Draw(tut1, Vector2.Zero, Color.White);
							break;

						case -2:
							spriteBatch.Draw(tut2, Vector2.Zero, Color.White);
							break;

						case -3:
							spriteBatch.Draw(tut3, Vector2.Zero, Color.White);
							break;

						default:
							break;
					}
				}
				else if (showTimer)
				{
					spriteBatch.Draw(playingPanel, new Vector2(30, 14), new Color(255, 255, 255, 192));
					game.DrawStringCentered(game.convertMillisecondsToTime(levelTimer), new Vector2(174, 59), new Color(192, 192, 192, 192));
					spriteBatch.Draw(showHide, new Vector2(60, 90), new Color(255, 255, 255, 192));
				}
			}

			// pause/complete menu
			if (blacknessAlpha >= MAX_FADE && GameMode != GameMode.Playing)
			{
				// pause
				spriteBatch.Draw(pArrow, new Vector2(544, 288 + (ItemSelected * 88)), Color.White);

				// complete
				if (GameMode == GameMode.Completed && game.NumberOfLevel(game.CurrentLevel) >= 0)
				{
					spriteBatch.Draw(cPanel, new Vector2(123, 386), Color.White);

					game.DrawStringCentered(
						game.convertMillisecondsToTime(levelTimer),
						new Vector2(376, 432),
						new Color(192, 192, 192)
					);

					game.DrawStringCentered(
						Game1.Player.TouchedFloorCount.ToString(),
						new Vector2(445, 545),
						new Color(192, 192, 192)
					);

					// new high score
					if (game.SaveGameData.levelTimes[game.NumberOfLevel(game.CurrentLevel)] == 0 ||
						levelTimer < game.SaveGameData.levelTimes[game.NumberOfLevel(game.CurrentLevel)])
					{
						spriteBatch.Draw(cNewRecord, new Vector2(140, 325), Color.White);
					}

					// AWESOME!
					if (Game1.Player.TouchedFloorCount <= 3)
					{
						spriteBatch.Draw(cAwesome, new Vector2(143, 440), Color.White);						
					}
				}
			}

			// end screen-wide rendering
			spriteBatch.End();
		}



		public void ShowHideTimer()
		{
			showTimer = !showTimer;
			game.playSound("s_menuBACK");
		}

		public void Pause()
		{
			GameMode = GameMode.Paused;
			game.playSound("s_jump");
			// Paused volume is MusicVolume/20, half of the MusicVolume/10 that UnPause restores. A
			// setting of 10 gives 0.5 while paused and 1.0 while playing.
			game.setMusicVolume(game.SaveGameData.MusicVolume / 20f);
		}

		public void UnPause()
		{
			GameMode = GameMode.Playing;
			game.playSound("s_jump");
			game.setMusicVolume(game.SaveGameData.MusicVolume / 10f);
		}

		/// <summary>
		/// Only sets the mode. customUpdate then fades the screen in, adjusts ItemSelected and
		/// slides in the complete menu.
		/// </summary>
		public void CompleteLevel()
		{
			GameMode = GameMode.Completed;
			game.playSound("s_jump");
			game.playSound("s_youWin");
		}

		public void SelectionUp()
		{
			// The ItemSelected setter clamps the new value, so repeated presses at either end
			// leave the selection unchanged, though the move sound still plays.
			ItemSelected -= 1;
			game.playSound("s_menuMOVE");
		}

		public void SelectionDown()
		{
			ItemSelected += 1;
			game.playSound("s_menuMOVE");
		}

		public void ResetTimer() { levelTimer = 0; }

		/// <summary>
		/// Acts on the currently clamped ItemSelected. Calling it in Playing mode falls through to
		/// the Completed branch.
		/// </summary>
		public void MakeSelection()
		{
			game.playSound("s_menuOK");

			// PAUSED: resume / select level / main menu 
			if (GameMode == GameMode.Paused)
			{
				switch (ItemSelected)
				{
					// Index 0 exists only in Paused mode, because the setter prevents 0 when
					// Completed.
					case 0:
						UnPause();
						break;

					case 1:
						game.ChangeGameState(GameState_LevelSelect.GetInstance(game));
						break;

					case 2:
						game.ChangeGameState(GameState_MainMenu.GetInstance(game));
						break;

					default:
						break;
				}
			}

			// COMPLETED: play next / select level
			else
			{
				switch (ItemSelected)
				{
					// play next level
					case 1:
						// For normal levels this stores the time and saves, but does not leave the
						// screen. customUpdate makes the move once SaveGame.Status reports
						// Complete. Negative-numbered levels have no score slot, so they advance
						// at once.
						if (game.NumberOfLevel(game.CurrentLevel) >= 0)
						{
							levelSelectOnCompleted = false;
							// The float millisecond timer is truncated to whole milliseconds when
							// stored.
							game.SetHighScore((int)levelTimer, game.NumberOfLevel(game.CurrentLevel));
							game.SaveGame.Save();
						}
						else { game.PlayNextLevel(); }

						break;

					// go to level select
					case 2:
						// Same deferred flow as case 1, except the flag sends customUpdate to
						// level select instead of the next level.
						if (game.NumberOfLevel(game.CurrentLevel) >= 0)
						{
							levelSelectOnCompleted = true;
							game.SetHighScore((int)levelTimer, game.NumberOfLevel(game.CurrentLevel));
							game.SaveGame.Save();
						}
						else { game.ChangeGameState(GameState_LevelSelect.GetInstance(game)); }

						break;

					default:
						break;
				}
			}
		}

		private void drawTiles(SpriteBatch spriteBatch, int[,] tileArray, Texture2D tileSet)
		{
			// for efficiency, we only draw the part of the array we can see

			int tilesPerRow = tileSet.Width / Game1.TileSize;

			int Rows = tileArray.GetLength(0);
			int Cols = tileArray.GetLength(1);

			int startX;
			int endX;

			int startY;
			int endY;

			startX = Game1.Camera.ViewArea.Left / Game1.TileSize;
			endX = Game1.Camera.ViewArea.Right / Game1.TileSize + 1;

			startY = Game1.Camera.ViewArea.Top / Game1.TileSize;
			endY = Game1.Camera.ViewArea.Bottom / Game1.TileSize + 1;

			if (startX < 0) { startX = 0; }
			if (endX > Cols) { endX = Cols; }

			if (startY < 0) { startY = 0; }
			if (endY > Rows) { endY = Rows; }

			int tileRow;
			int tileCol;

			for (int row = startY; row < endY; row++)
			{
				for (int col = startX; col < endX; col++)
				{
					if (tileArray[row, col] > 0)
					{
						tileRow = (tileArray[row, col] - 1) / tilesPerRow;
						tileCol = (tileArray[row, col] - 1) % tilesPerRow;

						spriteBatch.Draw
						(
							tileSet,
							new Rectangle(col * Game1.TileSize, row * Game1.TileSize, Game1.TileSize, Game1.TileSize),
							new Rectangle(tileCol * Game1.TileSize, tileRow * Game1.TileSize, Game1.TileSize, Game1.TileSize),
							Color.White
						);
					}
				}
			}
		}

		/// <summary>
		/// Draws only the tiles inside the camera's view area, from a sheet where each cell is
		/// TileSize plus spaceAmount wide. The end indices get +1 to include a partly visible last
		/// tile, and all four bounds are clamped to the grid.
		/// </summary>
		private void drawSpacedTiles(SpriteBatch spriteBatch, int[,] tileArray, Texture2D tileSet, int spaceAmount)
		{
			// for efficiency, we only draw the part of the array we can see

			int tilesPerRow = tileSet.Width / (Game1.TileSize + spaceAmount);

			int Rows = tileArray.GetLength(0);
			int Cols = tileArray.GetLength(1);

			int startX;
			int endX;

			int startY;
			int endY;

			startX = Game1.Camera.ViewArea.Left / Game1.TileSize;
			endX = Game1.Camera.ViewArea.Right / Game1.TileSize + 1;

			startY = Game1.Camera.ViewArea.Top / Game1.TileSize;
			endY = Game1.Camera.ViewArea.Bottom / Game1.TileSize + 1;

			if (startX < 0) { startX = 0; }
			if (endX > Cols) { endX = Cols; }

			if (startY < 0) { startY = 0; }
			if (endY > Rows) { endY = Rows; }

			int tileRow;
			int tileCol;

			for (int row = startY; row < endY; row++)
			{
				for (int col = startX; col < endX; col++)
				{
					// A value of 0 is an empty cell. Other values are 1-based indices read row by
					// row across the sheet, so with 10 per row, value 13 is row 1, column 2.
					if (tileArray[row, col] > 0)
					{
						tileRow = (tileArray[row, col] - 1) / tilesPerRow;
						tileCol = (tileArray[row, col] - 1) % tilesPerRow;

						// The source skips spaceAmount/2 pixels of padding into its cell. The
						// destination starts that same amount earlier and is spaceAmount larger,
						// so each tile's TileSize pixels are drawn slightly enlarged and overlap
						// their neighbours.
						spriteBatch.Draw
						(
							tileSet,
							new Rectangle
							(
								col * Game1.TileSize - spaceAmount/2,
								row * Game1.TileSize - spaceAmount/2,
								Game1.TileSize + spaceAmount,
								Game1.TileSize + spaceAmount
							),
							new Rectangle
							(
								tileCol * (Game1.TileSize + spaceAmount) + spaceAmount/2,
								tileRow * (Game1.TileSize + spaceAmount) + spaceAmount/2,
								Game1.TileSize,
								Game1.TileSize
							),
							Color.White
						);
					}
				}
			}
		}

	}
}
