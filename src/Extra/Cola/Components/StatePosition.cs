/*
 * Each frame sets the target's local position to _axis times the provider's value, so value 2 with
 * the default axis gives (0, 2, 0).
 */
using UnityEngine;
using Extra.Cola.Interfaces;

namespace Extra.Cola.Components
{
	public class StatePosition : MonoBehaviour
	{
		[SerializeField] private AbstractValue _provider;
		[SerializeField] private Transform     _target;
		[SerializeField] private Vector3       _axis = new Vector3(0,1,0);
		
		private void Update()
		{
			_target.localPosition = _axis * (float) _provider.Value;
		}
	}
}
