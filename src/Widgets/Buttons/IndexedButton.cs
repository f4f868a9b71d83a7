/*
 * An interactable that, when activated, calls the callback set in Listen with its stored index, so
 * one handler can serve several buttons. After Unlisten, Interact does nothing.
 */
using System;
using Extra.AudioManagers;
using Extra.Cola.Interfaces;

namespace Widgets.Buttons
{
	public class IndexedButton : AbstractInteractable
	{
		
		private Action<int> _action;
		private int _index;

		public void Listen(Action<int> action, int index)
		{
			_action = action;
			_index = index;
		}

		public void Unlisten()
		{
			_action = null;
		}

		public override double Value { get; set; }

		public override void Interact()
		{
			if (_action != null) _action(_index);
		}
	}
}
