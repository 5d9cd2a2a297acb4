/*
 * Shows the main menu: three items chosen with the left stick or the D-pad and confirmed with A or
 * Start, while Back quits. Each update reads the pad and compares it with the previous update's
 * state, so a press acts only once. The single instance is created and loaded once, and every
 * switch to it snapshots the pad and starts the menu track.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrappleBoy
{
	public class GameState_MainMenu : GameState
	{
		/// <summary>
		/// customUpdate switches on these indexes, so the order here decides what each item does.
		/// </summary>
		private static readonly string[] ITEMS = { "Play", "Tutorial", "Exit" };

		private static GameState_MainMenu instance;

		private Texture2D bg_day;
		private Texture2D cloud2;

		private GamePadState gps;
		private GamePadState pgps;

		/// <summary>
		/// Not reset on entering, so the menu reopens on the last item chosen.
		/// </summary>
		private int itemSelected;

		private GameState_MainMenu(Game1 game)
			: base(game)
		{
			menuMusic = "M_LSelect";
		}

		//singleton
		public static GameState_MainMenu GetInstance(Game1 game)
		{
			if (instance == null)
			{
				instance = new GameState_MainMenu(game);
			}
			return instance;
		}

		public override void customLoadContent()
		{
			bg_day = game.Content.Load<Texture2D>("Backgrounds/bg_sky_day");
			cloud2 = game.Content.Load<Texture2D>("Backgrounds/bg_cloud2");
		}

		public override void Reset()
		{
			// a button still held from the last screen is no new press here
			pgps = GamePad.GetState(Game1.ControllingPlayer);

			base.Reset();
		}

		public override void customUpdate(GameTime gameTime)
		{
			gps = GamePad.GetState(Game1.ControllingPlayer);

			// The stick counts only when it crosses 0.25, so holding it moves one step, not one
			// step per frame.
			if (gps.ThumbSticks.Left.Y > 0.25f && pgps.ThumbSticks.Left.Y <= 0.25f
				|| gps.DPad.Up == ButtonState.Pressed && pgps.DPad.Up != ButtonState.Pressed)
			{
				moveSelection(-1);
			}

			if (gps.ThumbSticks.Left.Y < -0.25f && pgps.ThumbSticks.Left.Y >= -0.25f
				|| gps.DPad.Down == ButtonState.Pressed && pgps.DPad.Down != ButtonState.Pressed)
			{
				moveSelection(1);
			}

			if (gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A != ButtonState.Pressed
				|| gps.Buttons.Start == ButtonState.Pressed && pgps.Buttons.Start != ButtonState.Pressed)
			{
				game.playSound("s_menuOK");

				switch (itemSelected)
				{
					case 0: game.ChangeGameState(GameState_LevelSelect.GetInstance(game)); break;
					case 1: game.PlayLevel<Tutorial1_MoveJump>(); break;
					case 2: game.Exit(); break;
				}
			}

			if (gps.Buttons.Back == ButtonState.Pressed && pgps.Buttons.Back != ButtonState.Pressed)
			{
				game.Exit();
			}

			// Kept for the next update's edge tests.
			pgps = gps;
		}

		private void moveSelection(int amount)
		{
			// Clamped rather than wrapped: pressing up on Play leaves 0, and no sound plays.
			int value = MathHelper.Clamp(itemSelected + amount, 0, ITEMS.Length - 1);

			if (itemSelected != value) { game.playSound("s_menuMOVE"); }
			itemSelected = value;
		}

		public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
		{
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
								SamplerState.PointClamp, DepthStencilState.None,
								RasterizerState.CullNone);

			spriteBatch.Draw(bg_day, new Rectangle(0, 0, 1280, 720), Color.White);
			spriteBatch.Draw(cloud2, new Vector2(180, 90), Color.White);

			for (int x = 0; x < ITEMS.Length; x++)
			{
				// Rows fall at y 340, 420 and 500; the chosen one is white and bracketed.
				game.DrawStringCentered(x == itemSelected ? "> " + ITEMS[x] + " <" : ITEMS[x],
										new Vector2(640, 340 + x * 80), x == itemSelected ? Color.White : new Color(40, 60, 90));
			}

			spriteBatch.End();
		}
	}
}
