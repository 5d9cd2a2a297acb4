using Microsoft.Xna.Framework;

namespace GrappleBoy
{
	/// <summary>
	/// Looks at Position (the centre of the 1280x720 screen) at a zoom, easing toward its target.
	/// </summary>
	public class Camera
	{
		private const float FOLLOW_RATE = 0.1f;
		private const float ZOOM_RATE = 0.05f;

		public Vector2 Position;
		private float zoom = 1f;

		public void customUpdate(Vector2 target)
		{
			Position = Vector2.Lerp(Position, target, FOLLOW_RATE);
			zoom = MathHelper.Lerp(zoom, 1f, ZOOM_RATE);
		}

		public void Override(Vector2 target, float zoom, float rate)
		{
			Position = Vector2.Lerp(Position, target, rate);
			this.zoom = MathHelper.Lerp(this.zoom, zoom, rate);
		}

		public Matrix getTransformation()
		{
			return Matrix.CreateTranslation(-Position.X, -Position.Y, 0) * Matrix.CreateScale(zoom)
				* Matrix.CreateTranslation(640, 360, 0);
		}

		// the part of the world on screen
		public Rectangle ViewArea
		{
			get
			{
				return new Rectangle((int)(Position.X - 640 / zoom), (int)(Position.Y - 360 / zoom),
									(int)(1280 / zoom), (int)(720 / zoom));
			}
		}
	}
}
