using UnityEngine;

namespace Plugins.Extensions.Utils
{
	public static class MathUtils
	{
		/// <summary>
		/// Screen point to world; z of the screen point is the distance from the camera.
		/// </summary>
		public static Vector3 WorldPoint(Vector3 screenPoint, Camera camera)
		{
			return camera.ScreenToWorldPoint(screenPoint);
		}

		public static float Length(Vector3 a, Vector3 b)
		{
			return Vector3.Distance(a, b);
		}
	}
}
