using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace GrappleBoy.Tests
{
	public class WorldTests
	{
		private static Game1 game { get { return GameHost.Game; } }

		private class Room : Level
		{
			public Room(Game1 game, string map) : base(game, map) { }
		}

		private class Box : Entity
		{
			public Box(Game1 game, Vector2 center) : base(game)
			{
				width = 20;
				height = 20;
				Center = center;
			}
		}

		private static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

		// the world is driven here alone, with the game on its main menu
		private static void inRoom(string map, Action action)
		{
			GameHost.Run(() =>
			{
				game.ChangeGameState(GameState_MainMenu.GetInstance(game));
				EntityFactory.Entities.Clear();
				game.CurrentLevel = new Room(game, map);
				action();
			});
		}

		private static void updateUntil(Entity entity, Func<bool> condition)
		{
			for (int x = 0; x < 300 && !condition(); x++) { entity.customUpdate(frame); }
			Assert.True(condition());
		}

		[Fact]
		public void MovingBlockStopsAtAStopperOrWallAndComesBackAfterItsPause()
		{
			inRoom(@"
##########
#........#
#H.....9.#
#........#
##########", () =>
			{
				MovingBlock block = (MovingBlock)EntityFactory.Entities.Single();
				block.Reset();
				Assert.Equal(new Vector2(2, 0), block.Velocity);

				updateUntil(block, () => block.Velocity == Vector2.Zero);
				Assert.InRange(block.MaxX, 224, 227);
				for (int x = 0; x < 50; x++) { block.customUpdate(frame); }
				Assert.Equal(Vector2.Zero, block.Velocity);
				updateUntil(block, () => block.Velocity == new Vector2(-2, 0));

				updateUntil(block, () => block.Velocity == Vector2.Zero);
				Assert.Equal(32, block.MinX);
				updateUntil(block, () => block.Velocity == new Vector2(2, 0));
			});
		}

		[Fact]
		public void EveryLevelBuilds()
		{
			Type[] levels = typeof(Level).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(Level))).ToArray();
			Assert.Equal(23, levels.Length);

			foreach (Type type in levels)
			{
				Level level = GameHost.Run(() => (Level)Activator.CreateInstance(type, game));
				int[,] grid = level.Grid_Collision;

				Assert.Equal(grid.GetLength(0), level.Grid_FG.GetLength(0));
				Assert.Equal(grid.GetLength(1), level.Grid_BG.GetLength(1));
				Assert.NotEqual(Vector2.Zero, level.PlayerStart);
				Assert.Contains(3, grid.Cast<int>());
				Assert.True(level.ItemsLeft > 0 || game.NumberOfLevel(level) < 0, type.Name + " has no item");
			}
		}

		[Fact]
		public void EntityFallsToTheFloorAndIsPushedOutOfWallsAndCeiling()
		{
			inRoom(@"
#######
#.....#
#.....#
#.....#
#######", () =>
			{
				Box box = new Box(game, new Vector2(112, 48));

				updateUntil(box, () => box.MaxY == 127);
				Assert.Equal(0, box.Velocity.Y);

				updateUntil(box, () => { box.Velocity.X = -5; return box.MinX == 32; });
				updateUntil(box, () => { box.Velocity.X = 5; return box.MaxX == 191; });
				updateUntil(box, () => { box.Velocity.Y = -12; return box.MinY == 32; });
			});
		}

		[Fact]
		public void OnlyEntitiesNearTheViewAreActive()
		{
			inRoom("#", () =>
			{
				Box near = new Box(game, new Vector2(1400, 300));
				Box far = new Box(game, new Vector2(3000, 300));
				EntityFactory.Entities.AddRange(new[] { near, far });

				Game1.Camera.Position = new Vector2(640, 360);
				EntityFactory.RefreshActiveEntities();

				Assert.Equal(new Entity[] { near }, EntityFactory.ActiveEntities);
			});
		}
	}
}
