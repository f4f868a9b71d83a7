/*
 * Base for components that expose a double value. When injected, it fires RegisterValue with
 * itself, so the manager can load its stored value by guid.
 */
using Plugins.Extensions.Zenject.Source.Usage;
using Extra.Cola.Models;
using Extra.Cola.Signals;
using UnityEngine;

namespace Extra.Cola.Interfaces
{
	using Signals = Extra.Cola.Signals.Signals;

	public abstract class AbstractValue : MonoBehaviour, IValue
	{
		[SerializeField]          private Guid             _guid;
		[Inject] private Signals.RegisterValue     _registerValue;

		public Guid Guid => _guid;

		[Inject]
		private void Register()
		{
			// This relies on _registerValue being injected before this method runs.
			_registerValue.Fire(this);
		}

		public abstract double Value { get; set; }
	}
}
