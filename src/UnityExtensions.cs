/*
 * Rect intersection used by PlayerController to trim a dropped cube to its overlap with the cube
 * below.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public static class UnityExtensions
	{
		/// <summary>
		/// Returns false with an empty area unless Rect.Overlaps reports overlap, and edges that
		/// only touch do not count. Example: (0,0,1,1) and (0.5,0.2,1,1) give the area (0.5, 0.2,
		/// 0.5, 0.8).
		/// </summary>
		public static bool Intersects(this Rect r1, Rect r2, out Rect area)
		{
			area = new Rect();
			if (r2.Overlaps(r1))
			{
				var xMax = Mathf.Min(r1.xMax, r2.xMax);
				var xMin = Mathf.Max(r1.xMin, r2.xMin);
				var yMax = Mathf.Min(r1.yMax, r2.yMax);
				var yMin = Mathf.Max(r1.yMin, r2.yMin);

				// When overlapping, each min is at most its max, so these pick xMin and yMin.
				area.x = Mathf.Min(xMax, xMin);
				area.y = Mathf.Min(yMax, yMin);
				
				area.width = Mathf.Max(0f, xMax - xMin);
				area.height = Mathf.Max(0f, yMax - yMin);
				return true;
			}
			return false;
		}
	}
}
