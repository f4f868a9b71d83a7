/*
 * Each frame writes the provider's value, times the matching _axis component, into the target's
 * local scale.
 */
using UnityEngine;
using Extra.Cola.Interfaces;

namespace Extra.Cola.Components
{
	public class StateScale : MonoBehaviour
	{
		[SerializeField] private AbstractValue _provider;
		[SerializeField] private Transform     _target;
		[SerializeField] private Vector3       _axis = new Vector3(0,1,0);

		private void Update()
		{
			float v = (float) _provider.Value;
			var scale = _target.localScale;

			for (int i = 0, imax = 3; i < imax; i++)
			{
				// Components whose axis entry is zero keep their current scale.
				if (_axis[i] != 0)
				{
					scale[i] = _axis[i] * v;
				}
			}

			D.Log(scale);
			_target.localScale = scale;
		}
	}
}
