/*
 * A bundle of five callbacks, each taking a Vector2. They are fixed at construction, because every
 * field is readonly.
 */
using System;
using UnityEngine;

namespace Extra.Cola.Signals
{
	public class DragAndDropSignals
	{
		public readonly Action<Vector2> OnStartDrag;
		public readonly Action<Vector2> OnStopDrag;
		public readonly Action<Vector2> OnClick;
		public readonly Action<Vector2> OnDrag;
		public readonly Action<Vector2> OnDrop;

		public DragAndDropSignals(Action<Vector2> onStartDrag, Action<Vector2> onStopDrag, Action<Vector2> onClick, Action<Vector2> onDrag, Action<Vector2> onDrop)
		{
			OnStartDrag = onStartDrag;
			OnStopDrag = onStopDrag;
			OnClick = onClick;
			OnDrag = onDrag;
			OnDrop = onDrop;
		}
	}
}
