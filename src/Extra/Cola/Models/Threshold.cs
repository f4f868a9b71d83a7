/*
 * A range test on a value reshaped by a curve.
 */
using System;
using UnityEngine;

namespace Extra.Cola.Models
{
	[Serializable]
	public class Threshold
	{
		[Range(0, 1)]
		[SerializeField] private float           _from = 0.99f;

		[Range(0, 1)]
		[SerializeField] private float           _to = 1;
		[SerializeField] private bool            _including = true;
		[SerializeField] private AnimationCurve _curve = AnimationCurve.Linear(0,0,1,1);

		public bool In(double value)
		{
			// The value goes through _curve and is checked against [_from, _to] inclusive;
			// _including false inverts the result. With the defaults, 1 passes and 0.5 fails.
			return Between(_curve.Evaluate((float) value)) ^ !_including;
		}

		public bool Between(double value)
		{
			return value >= _from && value <= _to;
		}

		public bool Epsilon(double value)
		{
			// Passes when the value is no larger than the width of the range.
			return value <= Mathf.Abs(_from - _to);
		}

		public bool Out(double value)
		{
			return !In(value);
		}
	}
}
