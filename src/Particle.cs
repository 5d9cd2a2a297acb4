/*
 * Makes puffs of dust. Dust adds six particles at a point, each update moves a particle and damps
 * its speed, and its alpha falls with its remaining life. GetActiveParticles drops dead particles
 * and hands back the shared list, which the caller then updates and draws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrappleBoy
{
	/// <summary>
	/// A speck of dust that drifts, slows and fades out.
	/// </summary>
	public class Particle
	{
		private const int LIFE_TIME = 400;

		private Game1 game;
		private Vector2 position;
		private Vector2 velocity;
		private float life = LIFE_TIME;

		public Particle(Game1 game, Vector2 position, Vector2 velocity)
		{
			this.game = game;
			this.position = position;
			this.velocity = velocity;
		}

		public bool Alive { get { return life > 0; } }

		public void customUpdate(GameTime gameTime)
		{
			position += velocity;
			// After 10 updates the speed is about 0.35 of its start.
			velocity *= 0.9f;
			// At a 16 ms step a particle lives 25 updates.
			life -= gameTime.ElapsedGameTime.Milliseconds;
		}

		public void customDraw(SpriteBatch spriteBatch)
		{
			// Alpha starts at 200 and is 100 at half its life.
			spriteBatch.Draw(game.Empty, new Rectangle((int)position.X - 2, (int)position.Y - 2, 4, 4),
				new Color(230, 220, 200, (int)(200 * life / LIFE_TIME)));
		}
	}

	public static class ParticleFactory
	{
		private static readonly Random random = new Random();
		private static List<Particle> particles = new List<Particle>();

		// a few puffs of dust at the player's feet
		public static void Dust(Game1 game, Vector2 position)
		{
			for (int x = 0; x < 6; x++)
			{
				// Horizontal spread is -2 to 2 and vertical is -1 to 0, so particles only rise or
				// stay level.
				particles.Add(new Particle(game, position,
					new Vector2((float)random.NextDouble() * 4 - 2, -(float)random.NextDouble())));
			}
		}

		public static List<Particle> GetActiveParticles()
		{
			// Removes in place and returns the stored list itself, not a copy.
			particles.RemoveAll(particle => !particle.Alive);
			return particles;
		}
	}
}
