using UnityEngine;

namespace Assets.Scripts
{
	public static class UnityExtensions
	{
		/// <summary>
		/// On false, area is left as an empty Rect. For r1 -0.2..0.8 and r2 -0.5..0.5 the area
		/// starts at -0.2 with width 0.7.
		/// </summary>
		public static bool Intersects(this Rect r1, Rect r2, out Rect area)
		{
			area = new Rect();
			if (r2.Overlaps(r1))
			{
				var f1 = Mathf.Min(r1.xMax, r2.xMax);
				var f2 = Mathf.Max(r1.xMin, r2.xMin);
				var f3 = Mathf.Min(r1.yMax, r2.yMax);
				var f4 = Mathf.Max(r1.yMin, r2.yMin);

				area.x = Mathf.Min(f1, f2);
				area.y = Mathf.Min(f3, f4);
				
				area.width = Mathf.Max(0f, f1 - f2);
				area.height = Mathf.Max(0f, f3 - f4);
				return true;
			}
			return false;
		}
	}
}
