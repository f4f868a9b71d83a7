/*
 * Each frame activates _target while the provider's value passes the threshold and deactivates it
 * otherwise. SetActive is called only when the active state has to change.
 */
using Extra.Cola.Interfaces;
using Extra.Cola.Models;
using UnityEngine;

namespace Extra.Cola.Components
{
	public class StateActivator : MonoBehaviour
	{
		[SerializeField] private AbstractValue _provider;
		[SerializeField] private GameObject    _target;
		[SerializeField] private Threshold     _threshold;

		private void Update()
		{
			if (_threshold.In(_provider.Value))
			{
				if (!_target.activeSelf)
				{
					_target.SetActive(true);
				}
			}
			else
			{
				if (_target.activeSelf)
				{
					_target.SetActive(false);
				}
			}
		}
	}

}
