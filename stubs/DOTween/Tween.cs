// Stand-in for DOTween (DG.Tweening): tween core, DOTween.To and the hidden runner that drives tweens each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum RotateMode { Fast }

	public abstract class Tween
	{
		internal object target;
		internal float duration, elapsed;
		internal bool started, paused, killed;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal TweenCallback onComplete, onUpdate;

		internal abstract void Startup();
		internal abstract void Apply(float eased, bool end);

		// Start values are read on the first update, as DOTween does; the last update lands on the end value.
		internal void Step(float dt)
		{
			if (target is Object o && o == null)
			{
				killed = true;
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed += dt;
			// A little slack, so that 60 frames of 1/60 s make one second.
			var end = elapsed + 1e-5f >= duration;
			var t = end ? 1f : elapsed / duration;
			Apply(curve != null ? curve.Evaluate(t) : EaseFunctions.Evaluate(ease, t), end);
			onUpdate?.Invoke();
			if (!end) return;
			killed = true;
			onComplete?.Invoke();
		}
	}

	public abstract class Tweener : Tween
	{
	}

	public static class DOTween
	{
		private static TweenRunner _runner;
		private static readonly List<Tween> Tweens = new List<Tween>();

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration,
				(a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t)));
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Add(new TweenerCore<Color>(getter, setter, endValue, duration,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));
		}

		// A destroyed runner (the host resets the scene) is made again, and tweens of the old scene are dropped.
		internal static T Add<T>(T tween) where T : Tween
		{
			if (_runner == null)
			{
				Tweens.Clear();
				// DOTween keeps its runner across scene loads with DontDestroyOnLoad; this runner
				// is a plain scene object, so a scene reset destroys it.
				_runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
			}
			Tweens.Add(tween);
			return tween;
		}

		internal static int ForTarget(object target, Action<Tween> action)
		{
			var count = 0;
			foreach (var t in Tweens)
			{
				if (t.killed || !ReferenceEquals(t.target, target)) continue;
				action(t);
				count++;
			}
			return count;
		}

		internal static void Tick()
		{
			Tweens.RemoveAll(t => t.killed);
			// Tweens started by callbacks wait for the next frame.
			for (int i = 0, n = Tweens.Count; i < n; i++)
			{
				var t = Tweens[i];
				if (!t.killed && !t.paused) t.Step(Time.deltaTime);
			}
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	internal sealed class TweenerCore<T> : Tweener
	{
		private readonly DOGetter<T> _getter;
		private readonly DOSetter<T> _setter;
		private readonly Func<T, T, float, T> _lerp;
		private readonly T _endValue;
		private T _from, _to;
		internal Func<T, T, T> path;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			_getter = getter;
			_setter = setter;
			_endValue = endValue;
			this.duration = duration;
			_lerp = lerp;
		}

		internal override void Startup()
		{
			_from = _getter();
			_to = path != null ? path(_from, _endValue) : _endValue;
		}

		internal override void Apply(float eased, bool end)
		{
			_setter(end && eased == 1f ? _endValue : _lerp(_from, _to, eased));
		}
	}

	internal sealed class TweenRunner : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Tick();
		}
	}
}
