/*
 * Each frame writes the provider's value, times the matching _axis component, into the target's
 * local Euler angles.
 */
using UnityEngine;
using Extra.Cola.Interfaces;

namespace Extra.Cola.Components
{
	public class StateRotation : MonoBehaviour
	{
		[SerializeField] private AbstractValue _provider;
		[SerializeField] private Transform     _target;
		[SerializeField] private Vector3       _axis = new Vector3(0,0,1);

		private void Update()
		{
			float v = (float) _provider.Value;
			var euler = _target.localEulerAngles;

			for (int i = 0, imax = 3; i < imax; i++)
			{
				// Angles whose axis component is zero keep their current value.
				if (_axis[i] != 0)
				{
					euler[i] = _axis[i] * v;
				}
			}
			
			_target.localEulerAngles = euler;
		}
	}
}
