/*
 * Toggle that fades a child widget in or out to match a boolean state. A click flips the state,
 * updates the visuals and reports the new value to the listener.
 */
using System;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.Internal;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Obneria.Ui.Components
{
	public class ToggleButton : MonoBehaviour
	{
		private bool _state;
		[SerializeField] private UIWidget _child;

		private Action<bool> _toggle;

		/// <summary>
		/// Used for both initial setup and clicks; it updates the visuals only and does not call
		/// the listener.
		/// </summary>
		public void SetState(bool value)
		{
			_state = value;
			if (_state)
				On();
			else
				Off();
		}

		public void Listen(Action<bool> toggle)
		{
			_toggle = toggle;
			UIEventListenerHelper.ListenClick(gameObject, Click);
		}

		public void Unlisten()
		{
			UIEventListenerHelper.UnlistenClick(gameObject);
		}

		private void Click()
		{
			_state = !_state;
			SetState(_state);
			// Listen must be called before the first click, because _toggle is invoked without a
			// null check.
			_toggle(_state);
		}

		private void On()
		{
			_child.DOAlpha(1.0f, 0.3f);
		}

		private void Off()
		{
			_child.DOAlpha(0.0f, 0.3f);
		}
	}
}
