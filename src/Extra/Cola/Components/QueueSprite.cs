/*
 * Steps a SpriteRenderer through a chain of QueueState nodes starting at _begin. It moves to Next
 * once Next's condition holds and shows that node's sprite. Showing a node marks it with Value 1.
 * The current node's guid string is copied into _stateGuid every frame.
 */
using UnityEngine;
using Extra.Cola.Components;

namespace Extra.Cola.Components
{
	public class QueueSprite : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer _renderer;
		[SerializeField] private QueueState     _begin;
		
		[SerializeField] private string         _stateGuid;
		
		private QueueState _current;

		private void Update()
		{
			if (_current == null)
			{
				_current = _begin;
				
				Set();
			}

			if (_current.Value == 0)
			{
				if (_current.In())
				{
					Set();
				}
			}
			else if (_current.Next != null)
			{
				if (_current.Next.In())
				{
					_current = _current.Next;
				
					Set();
				}
			}
			else if (_renderer.sprite != _current.Sprite)
			{
				// At the last node, the sprite is reapplied whenever the renderer shows something
				// else.
				Set();
			}

			_stateGuid = _current.Guid.Value;
		}

		private void Set()
		{
			_renderer.sprite = _current.Sprite;
			_current.Value   = 1;
		}

	}
}
