using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrappleBoy
{
	/// <summary>
	/// A picture behind the level. Parallax 0 stays on screen, 1 moves with the world.
	/// </summary>
	public class Background
	{
		private Texture2D texture;
		public Vector2 Position;
		private float parallax;

		// pixels a frame it drifts to the right
		public float Drift;

		public Background(Texture2D texture, Vector2 position, float parallax, float drift)
		{
			this.texture = texture;
			Position = position;
			this.parallax = parallax;
			Drift = drift;
		}

		public int Width { get { return texture.Width; } }

		// drawn under the camera transform
		public void customDraw(SpriteBatch spriteBatch)
		{
			Rectangle view = Game1.Camera.ViewArea;

			spriteBatch.Draw(texture, new Vector2(view.X, view.Y) * (1 - parallax) + Position, null, Color.White,
				0f, Vector2.Zero, view.Width / 1280f, SpriteEffects.None, 0);
		}
	}
}
