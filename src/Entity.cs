using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrappleBoy
{
	/// <summary>
	/// A box in the level, placed by its Center, that moves by Velocity each update (60 a second) and
	/// meets the level's collision tiles on its leading edges.
	/// </summary>
	public class Entity
	{
		protected const float GRAVITY = 0.5f;
		private const float MAX_FALL_SPEED = 12f;

		protected Game1 game;

		protected int width;
		protected int height;

		// how strongly gravity pulls, 0 = not at all
		protected float Weight = 1f;
		protected bool collidesWithEntities;
		protected bool collidesWithTiles = true;

		public Vector2 Center;
		public Vector2 Velocity;

		public Entity(Game1 game)
		{
			this.game = game;
		}

		public float MinX { get { return Center.X - width / 2f; } }
		public float MaxX { get { return Center.X + width / 2f; } }
		public float MinY { get { return Center.Y - height / 2f; } }
		public float MaxY { get { return Center.Y + height / 2f; } }

		// the rows and columns of tiles the entity covers
		protected int minI { get { return (int)Math.Floor(MinY / Game1.TileSize); } }
		protected int maxI { get { return (int)Math.Floor(MaxY / Game1.TileSize); } }
		protected int minJ { get { return (int)Math.Floor(MinX / Game1.TileSize); } }
		protected int maxJ { get { return (int)Math.Floor(MaxX / Game1.TileSize); } }

		public Rectangle Bounds { get { return new Rectangle((int)MinX, (int)MinY, width, height); } }

		public void Move(Vector2 amount)
		{
			Center += amount;
		}

		// Center and Velocity are set by whoever places the entity
		public virtual void Reset() { }

		public virtual void customUpdate(GameTime gameTime)
		{
			if (Velocity.Y < MAX_FALL_SPEED) { Velocity.Y = Math.Min(Velocity.Y + GRAVITY * Weight, MAX_FALL_SPEED); }

			Center.X += Velocity.X;
			if (collidesWithTiles && Velocity.X != 0)
			{
				bool left = Velocity.X < 0;
				for (int i = minI; i <= maxI; i++)
				{
					if (tileAt(i, left ? minJ : maxJ) == 0) { continue; }

					if (left) { onTileCollision_LeftSide(i); }
					else { onTileCollision_RightSide(i); }
				}
			}

			Center.Y += Velocity.Y;
			if (collidesWithTiles && Velocity.Y != 0)
			{
				bool up = Velocity.Y < 0;
				for (int j = minJ; j <= maxJ; j++)
				{
					if (tileAt(up ? minI : maxI, j) == 0) { continue; }

					if (up) { onTileCollision_Ceiling(j); }
					else { onTileCollision_Floor(j); }
				}
			}
		}

		// outside the level there are no tiles
		protected int tileAt(int i, int j)
		{
			int[,] grid = game.CurrentLevel.Grid_Collision;
			if (i < 0 || j < 0 || i >= grid.GetLength(0) || j >= grid.GetLength(1)) { return 0; }
			return grid[i, j];
		}

		public virtual void customDraw(SpriteBatch spriteBatch) { }

		#region Collision

		// only tile 1 is solid here: the entity is pushed out of it and stops on that axis

		protected virtual void onTileCollision_Ceiling(int currentJ)
		{
			if (game.CurrentLevel.Grid_Collision[minI, currentJ] != 1) { return; }

			Move(new Vector2(0, Game1.TileSize - MinY % Game1.TileSize));
			Velocity.Y = 0;
		}

		protected virtual void onTileCollision_Floor(int currentJ)
		{
			if (game.CurrentLevel.Grid_Collision[maxI, currentJ] != 1) { return; }

			Move(new Vector2(0, -(MaxY % Game1.TileSize + 1)));
			Velocity.Y = 0;
		}

		protected virtual void onTileCollision_LeftSide(int currentI)
		{
			if (game.CurrentLevel.Grid_Collision[currentI, minJ] != 1) { return; }

			Move(new Vector2(Game1.TileSize - MinX % Game1.TileSize, 0));
			Velocity.X = 0;
		}

		protected virtual void onTileCollision_RightSide(int currentI)
		{
			if (game.CurrentLevel.Grid_Collision[currentI, maxJ] != 1) { return; }

			Move(new Vector2(-(MaxX % Game1.TileSize + 1), 0));
			Velocity.X = 0;
		}

		#endregion
	}
}
