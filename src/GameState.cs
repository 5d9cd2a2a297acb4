using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrappleBoy
{
	/// <summary>
	/// A screen of the game. Game1 updates and draws the current one; ChangeGameState switches and resets it.
	/// </summary>
	public abstract class GameState
	{
		protected Game1 game;
		protected string menuMusic;

		protected GameState(Game1 game)
		{
			this.game = game;
		}

		public virtual void customLoadContent() { }

		// starts the screen's music, unless it already plays
		public virtual void Reset()
		{
			if (menuMusic != null) { game.playMusic(menuMusic); }
		}

		// runs while the window is not active
		public virtual void minimalUpdate(GameTime gameTime) { }

		public virtual void customUpdate(GameTime gameTime) { }

		public virtual void customDraw(SpriteBatch spriteBatch, GameTime gameTime) { }
	}
}
