using System;
using Plugins.Extensions.Utils.Enums;
using UnityEngine;

namespace Plugins.Extensions.Utils
{
	public static class AspectRatioUtils
	{
		/// <summary>
		/// Long side over short side, so portrait and landscape match: 1280x720 is 16:9, 1536x2048 is 3:4.
		/// </summary>
		public static AspectRatio Aspect()
		{
			float w = Screen.width, h = Screen.height;
			if (w <= 0 || h <= 0) return AspectRatio.Other;
			var ratio = Math.Max(w, h) / Math.Min(w, h);
			if (Math.Abs(ratio - 16f / 9f) < 0.05f) return AspectRatio.Ratio_16_9;
			if (Math.Abs(ratio - 4f / 3f) < 0.05f) return AspectRatio.Screen3x4;
			return AspectRatio.Other;
		}
	}
}
