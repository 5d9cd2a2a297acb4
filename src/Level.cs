using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrappleBoy
{
	/// <summary>
	/// A level built from a plain-text map, one character a tile:
	/// '#' solid, '9' block stopper (stops moving blocks only, not drawn), '*' item, 'G' goal,
	/// 'P' player start (standing on the tile below), ':' background wall,
	/// 'H' and 'V' a moving block of 2x2 tiles (its top left tile) moving sideways or up and down.
	/// </summary>
	public abstract class Level
	{
		private const float BLOCK_SPEED = 2f;
		private const int BLOCK_PAUSE = 1000;

		// tile set indexes
		private const int TILE_SOLID = 1;
		private const int TILE_ITEM = 2;
		private const int TILE_GOAL = 3;
		private const int TILE_WALL = 4;

		protected Game1 game;

		public int[,] Grid_Collision;
		public int[,] Grid_BG;
		public int[,] Grid_FG;
		public Texture2D TileSet;
		public List<Background> Backgrounds = new List<Background>();

		public Vector2 PlayerStart;
		public int ItemsLeft;

		protected Level(Game1 game, string map)
		{
			this.game = game;

			string[] rows = map.Replace("\r", "").Trim('\n').Split('\n');
			Grid_Collision = new int[rows.Length, rows[0].Length];
			Grid_BG = new int[rows.Length, rows[0].Length];
			Grid_FG = new int[rows.Length, rows[0].Length];

			for (int i = 0; i < rows.Length; i++)
			{
				for (int j = 0; j < rows[i].Length; j++)
				{
					switch (rows[i][j])
					{
						case '#': Grid_Collision[i, j] = 1; Grid_FG[i, j] = TILE_SOLID; break;
						case '9': Grid_Collision[i, j] = 9; break;
						case '*': Grid_Collision[i, j] = 2; Grid_FG[i, j] = TILE_ITEM; ItemsLeft++; break;
						case 'G': Grid_Collision[i, j] = 3; Grid_FG[i, j] = TILE_GOAL; break;
						case ':': Grid_BG[i, j] = TILE_WALL; break;
						case 'P': PlayerStart = new Vector2(j * Game1.TileSize + Game1.TileSize / 2, (i + 1) * Game1.TileSize - 21); break;
						case 'H': addBlock(i, j, new Vector2(BLOCK_SPEED, 0)); break;
						case 'V': addBlock(i, j, new Vector2(0, BLOCK_SPEED)); break;
					}
				}
			}

			TileSet = game.Content.Load<Texture2D>("Sprites/tileSet");

			Backgrounds.Add(new Background(game.Content.Load<Texture2D>("Backgrounds/bg_sky_day"), Vector2.Zero, 0f, 0f));
			Backgrounds.Add(new Background(game.Content.Load<Texture2D>("Backgrounds/bg_cloud3"), new Vector2(640, 60), 0.1f, 0.2f));
			Backgrounds.Add(new Background(game.Content.Load<Texture2D>("Backgrounds/bg_cloud2"), new Vector2(100, 200), 0.3f, 0.4f));
		}

		private void addBlock(int i, int j, Vector2 velocity)
		{
			MovingBlock block = new MovingBlock(game);
			block.SetParameters(new Vector2(j + 1, i + 1) * Game1.TileSize, velocity,
								2 * Game1.TileSize - 2, 2 * Game1.TileSize - 2, BLOCK_PAUSE);
			EntityFactory.Entities.Add(block);
		}

		public void CollectItem(int i, int j)
		{
			Grid_Collision[i, j] = 0;
			Grid_FG[i, j] = 0;
			ItemsLeft--;
		}

		// the clouds drift across and come back in on the left
		public virtual void customUpdate(GameTime gameTime)
		{
			foreach (Background background in Backgrounds)
			{
				background.Position.X += background.Drift;
				if (background.Position.X > 1280) { background.Position.X = -background.Width; }
			}
		}
	}
}
