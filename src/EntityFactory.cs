using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GrappleBoy
{
	/// <summary>
	/// The entities of the current level. Only those near the camera's view are updated and drawn.
	/// </summary>
	public static class EntityFactory
	{
		private const int ACTIVE_MARGIN = 256;

		public static List<Entity> Entities = new List<Entity>();
		public static List<Entity> ActiveEntities = new List<Entity>();

		public static void RefreshActiveEntities()
		{
			Rectangle area = Game1.Camera.ViewArea;
			area.Inflate(ACTIVE_MARGIN, ACTIVE_MARGIN);

			ActiveEntities = Entities.FindAll(entity => area.Intersects(entity.Bounds));
		}
	}
}
