using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrappleBoy
{
	/// <summary>
	/// The player: runs, jumps, and swings on a grapple hook. Reads the controlling player's game pad.
	/// </summary>
	public class Player : Entity
	{
		private const float RUN_SPEED = 4f;
		private const float JUMP_SPEED = -10f;
		private const float GROUND_CONTROL = 0.3f;
		private const float AIR_CONTROL = 0.05f;

		private const float HOOK_SPEED = 16f;
		private const float MAX_ROPE = 320f;
		private const float MIN_ROPE = 32f;
		private const float ROPE_ADJUST = 3f;

		private Texture2D sprite;

		private GamePadState gps;
		private GamePadState pgps;

		public int TouchedFloorCount;
		public bool BeatGame;

		private bool onFloor;
		private MovingBlock standingOn;
		private int facing = 1;

		// the hook flies out, then holds on a solid tile
		private bool hookFlying;
		private bool hookHeld;
		private Vector2 hookPos;
		private Vector2 hookVelocity;
		private float ropeLength;

		public Player(Game1 game) : base(game)
		{
			width = 20;
			height = 40;
			collidesWithEntities = true;

			sprite = game.Content.Load<Texture2D>("Sprites/player");
		}

		// at the level's start
		public override void Reset()
		{
			Center = game.CurrentLevel.PlayerStart;
			Velocity = Vector2.Zero;
			TouchedFloorCount = 0;

			onFloor = true;
			standingOn = null;
			hookFlying = false;
			hookHeld = false;

			// a button still held from the menu is no new press
			pgps = GamePad.GetState(Game1.ControllingPlayer);
		}

		private bool pressed(Buttons button)
		{
			return gps.IsButtonDown(button) && pgps.IsButtonUp(button);
		}

		public override void customUpdate(GameTime gameTime)
		{
			// a round dead zone, so that the aim is not pulled toward the axes
			gps = GamePad.GetState(Game1.ControllingPlayer, GamePadDeadZone.Circular);
			GameState_Playing playing = GameState_Playing.GetInstance(game);

			if (pressed(Buttons.Start)) { playing.Pause(); }
			if (pressed(Buttons.Back)) { playing.ShowHideTimer(); }

			// ride the block stood on
			if (standingOn != null) { Move(standingOn.Velocity); }

			// run
			float run = MathHelper.Clamp(gps.ThumbSticks.Left.X
				+ (gps.DPad.Right == ButtonState.Pressed ? 1 : 0) - (gps.DPad.Left == ButtonState.Pressed ? 1 : 0), -1f, 1f);
			if (run != 0) { facing = Math.Sign(run); }

			bool grounded = onFloor || standingOn != null;
			if (!hookHeld) { Velocity.X = MathHelper.Lerp(Velocity.X, run * RUN_SPEED, grounded ? GROUND_CONTROL : AIR_CONTROL); }

			// jump
			if (pressed(Buttons.A) && grounded && !hookHeld)
			{
				Velocity.Y = JUMP_SPEED;
				ParticleFactory.Dust(game, new Vector2(Center.X, MaxY));
				game.playSound("s_jump");
			}

			updateHook();

			base.customUpdate(gameTime);

			bool wasOnFloor = onFloor;
			onFloor = floorBelow();
			if (onFloor && !wasOnFloor)
			{
				TouchedFloorCount++;
				ParticleFactory.Dust(game, new Vector2(Center.X, MaxY));
			}

			collideWithBlocks();
			touchTiles(playing);

			pgps = gps;
		}

		private void updateHook()
		{
			bool trigger = gps.Triggers.Right > 0.5f;

			// letting go of the trigger, or A, lets go of the rope with the swing's speed
			if (!trigger || hookHeld && pressed(Buttons.A))
			{
				hookFlying = false;
				hookHeld = false;
			}

			// aim with the right stick; centred, up and forward
			if (trigger && pgps.Triggers.Right <= 0.5f)
			{
				Vector2 aim = new Vector2(gps.ThumbSticks.Right.X, -gps.ThumbSticks.Right.Y);
				if (aim.Length() < 0.25f) { aim = new Vector2(facing, -1); }
				aim.Normalize();

				hookFlying = true;
				hookPos = Center;
				hookVelocity = aim * HOOK_SPEED;
			}

			if (hookFlying)
			{
				hookPos += hookVelocity;
				if (tileAt((int)Math.Floor(hookPos.Y / Game1.TileSize), (int)Math.Floor(hookPos.X / Game1.TileSize)) == 1)
				{
					hookFlying = false;
					hookHeld = true;
					ropeLength = MathHelper.Clamp(Vector2.Distance(Center, hookPos), MIN_ROPE, MAX_ROPE);
				}
				// nothing met: it comes back
				else if (Vector2.Distance(Center, hookPos) > MAX_ROPE) { hookFlying = false; }
			}

			if (hookHeld)
			{
				// left stick up shortens the rope, down lengthens it
				float climb = gps.ThumbSticks.Left.Y
					+ (gps.DPad.Up == ButtonState.Pressed ? 1 : 0) - (gps.DPad.Down == ButtonState.Pressed ? 1 : 0);
				ropeLength = MathHelper.Clamp(ropeLength - climb * ROPE_ADJUST, MIN_ROPE, MAX_ROPE);

				// the rope keeps the player on a circle around the hook: the velocity is set so that,
				// with gravity, this update ends on it
				Vector2 next = Center + Velocity + new Vector2(0, GRAVITY * Weight);
				if (Vector2.Distance(next, hookPos) > ropeLength)
				{
					Velocity = hookPos + Vector2.Normalize(next - hookPos) * ropeLength - Center - new Vector2(0, GRAVITY * Weight);
				}
			}
		}

		// moving blocks are solid: the player stands on them and rides them
		private void collideWithBlocks()
		{
			standingOn = null;
			if (!collidesWithEntities) { return; }

			foreach (Entity entity in EntityFactory.ActiveEntities)
			{
				MovingBlock block = entity as MovingBlock;
				if (block == null) { continue; }
				block.TouchingPlayer = false;

				float overlapX = Math.Min(MaxX, block.MaxX) - Math.Max(MinX, block.MinX);
				// the feet are kept 2 px above a block, level with the tiles beside the block's stops
				float overlapY = Math.Min(MaxY + 2, block.MaxY) - Math.Max(MinY, block.MinY);
				if (overlapX <= 0 || overlapY < 0) { continue; }

				if (overlapY <= overlapX)
				{
					if (Center.Y < block.Center.Y)
					{
						Move(new Vector2(0, -overlapY));
						Velocity.Y = Math.Min(Velocity.Y, 0);
						standingOn = block;
						block.TouchingPlayer = true;
					}
					else
					{
						Move(new Vector2(0, overlapY));
						Velocity.Y = Math.Max(Velocity.Y, 0);
					}
				}
				else
				{
					Move(new Vector2(Center.X < block.Center.X ? -overlapX : overlapX, 0));
					Velocity.X = 0;
				}
			}
		}

		// items are collected on touch, the goal completes the level
		private void touchTiles(GameState_Playing playing)
		{
			for (int i = minI; i <= maxI; i++)
			{
				for (int j = minJ; j <= maxJ; j++)
				{
					int tile = tileAt(i, j);
					if (tile == 2) { game.CurrentLevel.CollectItem(i, j); }
					else if (tile == 3 && playing.GameMode == GameMode.Playing)
					{
						hookFlying = false;
						hookHeld = false;
						playing.CompleteLevel();
					}
				}
			}
		}

		// a floor tile just under the feet (they rest 1 px above it, give or take rounding)
		private bool floorBelow()
		{
			int i = (int)Math.Floor((MaxY + 2) / Game1.TileSize);
			for (int j = minJ; j <= maxJ; j++)
			{
				if (tileAt(i, j) == 1) { return true; }
			}
			return false;
		}

		public void pausedUpdate(GameTime gameTime)
		{
			menuUpdate(true);
		}

		public void completedUpdate(GameTime gameTime)
		{
			menuUpdate(false);
		}

		// up and down move the arrow, A picks; on the pause menu Start or B resumes
		private void menuUpdate(bool paused)
		{
			gps = GamePad.GetState(Game1.ControllingPlayer);
			GameState_Playing playing = GameState_Playing.GetInstance(game);

			if (pressed(Buttons.DPadUp) || pressed(Buttons.LeftThumbstickUp)) { playing.SelectionUp(); }
			if (pressed(Buttons.DPadDown) || pressed(Buttons.LeftThumbstickDown)) { playing.SelectionDown(); }

			if (pressed(Buttons.A)) { playing.MakeSelection(); }
			else if (paused && (pressed(Buttons.Start) || pressed(Buttons.B))) { playing.UnPause(); }

			pgps = gps;
		}

		public override void customDraw(SpriteBatch spriteBatch)
		{
			if (hookFlying || hookHeld)
			{
				Vector2 rope = hookPos - Center;
				spriteBatch.Draw(game.Empty, Center, null, new Color(120, 80, 40), (float)Math.Atan2(rope.Y, rope.X),
					new Vector2(0, 0.5f), new Vector2(rope.Length(), 2), SpriteEffects.None, 0);
				spriteBatch.Draw(game.Empty, new Rectangle((int)hookPos.X - 3, (int)hookPos.Y - 3, 6, 6), Color.DimGray);
			}

			spriteBatch.Draw(sprite, Bounds, null, Color.White, 0f, Vector2.Zero,
				facing < 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0);
		}
	}
}
