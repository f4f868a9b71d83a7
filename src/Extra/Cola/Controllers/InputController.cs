/*
 * Sends mouse input to the interaction layer. While an IOnDragging target is set through Drag,
 * Tick gives it the screen mouse position every frame. A click passes the world cursor position to
 * InteractManager.Check. On location swap, Clear empties the registered interactables.
 */
using System;
using Plugins.Extensions.Zenject.Source.Usage;
using Extra.Cola.Interfaces;
using Extra.Cola.Signals;
using Extra.Helpers;
using UnityEngine;

namespace Extra.Cola.Controllers
{
	using Signals = Extra.Cola.Signals.Signals;

	public class InputController : IInitializable, IDisposable
	{
		private IOnDragging _onDragging;
		
		private readonly InputHelper    _inputHelper;
		private readonly InteractManager _interactManager;
		private readonly Signals.OnLocationSwapBegin _onLocationSwapBegin;

		[Inject]
		public InputController(InputHelper inputHelper, InteractManager interactManager, Signals.OnLocationSwapBegin onLocationSwapBegin)
		{
			_inputHelper     = inputHelper;
			_interactManager = interactManager;
			_onLocationSwapBegin = onLocationSwapBegin;
		}

		public void Initialize()
		{
			// Dispose removes this listener, so the pair must run together.
			_onLocationSwapBegin.Listen(Clear);
		}
		
		public void Dispose()
		{
			_onLocationSwapBegin.Unlisten(Clear);
		}

		public void Clear()
		{
			_interactManager.Clear();
		}

		public void Tick()
		{
			if (_onDragging != null)
			{
				// MousePosition is in screen pixels, while the Check calls below use the world
				// cursor position.
				_onDragging.OnDragging(_inputHelper.MousePosition());

				if (_inputHelper.Click())
				{
					_interactManager.Check(_inputHelper.CursorPosition());
				}
			}
			else
			{
				if (!_inputHelper.Click())
				{
					return;
				}

				_interactManager.Check(_inputHelper.CursorPosition());
			}
		}

		public void Drag(IOnDragging value)
		{
			_onDragging = value;
		}

		public void Release(IOnDragging value)
		{
			// Release clears the target only when it is the one being dragged, so a late release
			// from an old target is ignored.
			if (value == _onDragging)
			{
				_onDragging = null;
			}
		}
	}
}
