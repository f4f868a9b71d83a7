/*
 * Switches the renderer between _on and _off according to whether the provider's value passes the
 * threshold.
 */
using UnityEngine;
using Extra.Cola.Interfaces;
using Extra.Cola.Models;

namespace Extra.Cola.Components
{
	public class StateSprite : MonoBehaviour
	{
		[SerializeField] private AbstractValue _provider;
		
		[SerializeField] private SpriteRenderer _renderer;
		[SerializeField] private Threshold      _threshold;
		
		[Header("Signal states")]
		[SerializeField] private Sprite         _on;
		[SerializeField] private Sprite         _off;

		private void Update()
		{
			// A swap happens only when the renderer currently shows the opposite sprite; any other
			// sprite is left alone.
			if (_threshold.In(_provider.Value))
			{
				if (_renderer.sprite == _off)
				{
					_renderer.sprite = _on;
				}
			}
			else
			{
				if (_renderer.sprite == _on)
				{
					_renderer.sprite = _off;
				}
			}
		}
	}
}
