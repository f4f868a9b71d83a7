/*
 * Sets Value each frame by sampling _signal at a progress point. The point is the fraction of the
 * current period of _duration seconds, reshaped by _loop.
 */
using Extra.Cola.Interfaces;
using UnityEngine;

namespace Extra.Cola.Components
{
	public class SignalGenerator : AbstractValue
	{
		[SerializeField] private AnimationCurve _signal;
		[SerializeField] private int            _cycles;
		[SerializeField] private AnimationCurve _loop   = AnimationCurve.Linear(0, 0, 1,1);
		[SerializeField] private float          _duration  = 1f;
		private float          _time;

		public override double Value { get; set; }

		private void Update()
		{
			// _cycles 0 runs forever; otherwise updates stop after that many whole periods, e.g.
			// duration 2 and cycles 3 freeze Value after 6 seconds.
			if (_cycles == 0 || Mathf.FloorToInt(_time / _duration) < _cycles)
			{
				Value = _signal.Evaluate(Progress);
				_time += Time.deltaTime;
			}
		}

		private float Progress => _loop.Evaluate((_time / _duration) % 1);
	}
}
