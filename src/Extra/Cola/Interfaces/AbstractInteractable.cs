/*
 * Base for clickable values. On enabling, it picks up a Collider2D and sends itself with its
 * priority through RegisterInteractable.
 */
using Plugins.Extensions.Zenject.Source.Usage;
using Extra.Cola.Signals;
using UnityEngine;

namespace Extra.Cola.Interfaces
{
	using Signals = Extra.Cola.Signals.Signals;

	public abstract class AbstractInteractable : AbstractValue, IInteractable
	{
		[SerializeField] private int _priority;
		
		private Collider2D _collider;
		
		private Signals.RegisterInteractable _registerInteractable;
		
		private void OnEnable()
		{
			// When a 3D Collider is present, no Collider2D is taken and Overlap stays false.
			if (GetComponent<Collider>() == null)
			{
				_collider = GetComponent<Collider2D>();
			}

			if (_registerInteractable != null)
			{
				_registerInteractable.Fire(this, _priority);
			}
		}
		
		[Inject]
		public void Inject(Signals.RegisterInteractable registerInteractable)
		{
			_registerInteractable = registerInteractable;
			// Calling OnEnable again registers objects enabled before injection; repeated
			// registrations are ignored by InteractManager.
			OnEnable();
		}

		public bool Overlap(Vector2 point)
		{
			return _collider != null && _collider.OverlapPoint(point);
		}

		public abstract void Interact();

	}

}
