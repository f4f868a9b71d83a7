// Stand-in for DOTween (DG.Tweening): the Ease enum in DOTween's numeric order (scenes store it) and the easing equations.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
		Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
	}

	internal static class EaseFunctions
	{
		// From InSine on, the eases come in threes (In, Out, InOut) of one family; Out and InOut mirror In.
		internal static float Evaluate(Ease ease, float t)
		{
			if (ease == Ease.Unset) ease = Ease.OutQuad;
			if (ease == Ease.INTERNAL_Zero) return 1f;
			if (ease == Ease.Linear || ease >= Ease.Flash) return t;
			var i = (int) ease - (int) Ease.InSine;
			var family = i / 3;
			switch (i % 3)
			{
				case 0: return In(family, t);
				case 1: return 1f - In(family, 1f - t);
				default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
			}
		}

		private static float In(int family, float t)
		{
			switch (family)
			{
				case 0: return 1f - MathF.Cos(t * MathF.PI / 2f);
				case 5: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
				case 6: return 1f - MathF.Sqrt(1f - t * t);
				case 7: return t <= 0f || t >= 1f ? t : -MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1.075f) * 2f * MathF.PI / 0.3f);
				case 8: return t * t * (2.70158f * t - 1.70158f);
				case 9: return 1f - BounceOut(1f - t);
				default: return MathF.Pow(t, family + 1);
			}
		}

		private static float BounceOut(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		}
	}
}
