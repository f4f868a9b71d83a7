// Stand-in for DOTween (DG.Tweening): the shortcut extensions, tween settings and DOVirtual the game calls.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			t.curve = null;
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			t.curve = animCurve;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.position.y, y =>
			{
				var p = target.position;
				target.position = new Vector3(p.x, y, p.z);
			}, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localPosition.y, y =>
			{
				var p = target.localPosition;
				target.localPosition = new Vector3(p.x, y, p.z);
			}, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(DOTween.To(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration), target);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(DOTween.To(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration), target);
		}

		// RotateMode.Fast: each axis turns the short way round.
		private static Tweener Rotate(Tweener tween, Transform target)
		{
			((TweenerCore<Vector3>) tween).path = (from, to) =>
				new Vector3(from.x + Delta(from.x, to.x), from.y + Delta(from.y, to.y), from.z + Delta(from.z, to.z));
			return tween.SetTarget(target);
		}

		private static float Delta(float from, float to)
		{
			var d = (to - from) % 360f;
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
		}

		// Blendable: adds its change to the colour each frame, so other colour tweens on the same renderer still count.
		public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
		{
			var c = target.color;
			float r = endValue.r - c.r, g = endValue.g - c.g, b = endValue.b - c.b, a = endValue.a - c.a, done = 0f;
			return DOTween.To(() => 0f, x =>
			{
				var now = target.color;
				var d = x - done;
				target.color = new Color(now.r + r * d, now.g + g * d, now.b + b * d, now.a + a * d);
				done = x;
			}, 1f, duration).SetTarget(target);
		}

		// Shakes the camera's rotation with fading strength and returns it to where it started.
		public static Tweener DOShakeRotation(this Camera target, float duration, float strength = 90f, int vibrato = 10)
		{
			var t = target.transform;
			var start = Vector3.zero;
			return DOTween.To(() =>
			{
				start = t.localEulerAngles;
				return 0f;
			}, x =>
			{
				// DOTween's shake picks random directions, but this one follows a fixed sine
				// pattern, so every shake with the same arguments moves the same way.
				var w = x * vibrato * 2f * MathF.PI;
				t.localEulerAngles = start + new Vector3(MathF.Sin(w), MathF.Cos(w * 1.3f), MathF.Sin(w * 0.7f)) * (strength * (1f - x));
			}, 1f, duration).SetEase(Ease.Linear).SetTarget(target);
		}

		public static int DOKill(this Component target)
		{
			return DOTween.ForTarget(target, t => t.killed = true);
		}

		public static int DOPause(this Component target)
		{
			return DOTween.ForTarget(target, t => t.paused = true);
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			var value = from;
			return DOTween.To(() => value, x =>
			{
				value = x;
				onVirtualUpdate(x);
			}, to, duration);
		}

		// The engine has no time scale, so frame time is already unscaled time.
		public static Tween DelayedCall(float delay, TweenCallback callback)
		{
			return DOTween.To(() => 0f, x => { }, 1f, delay).OnComplete(callback);
		}
	}
}
