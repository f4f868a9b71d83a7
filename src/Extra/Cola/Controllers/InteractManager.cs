/*
 * Collects interactables with priorities from the RegisterInteractable signal, in two lists kept
 * aligned by index. Check calls Interact on the highest-priority item that overlaps a point. Clear
 * empties both lists.
 */
using System;
using System.Collections.Generic;
using Plugins.Extensions.Zenject.Source.Usage;
using Extra.Cola.Interfaces;
using Extra.Cola.Signals;
using UnityEngine;

namespace Extra.Cola.Controllers
{
	using Signals = Extra.Cola.Signals.Signals;

	public class InteractManager: IInitializable, IDisposable
	{
		private readonly Signals.RegisterInteractable _registerInteractable;
		
		private readonly List<IInteractable> _interactables = new List<IInteractable>();
		private readonly List<int>           _priorities    = new List<int>();
		
		public InteractManager(Signals.RegisterInteractable registerInteractable)
		{
			_registerInteractable = registerInteractable;
		}

		public void Initialize()
		{
			_registerInteractable.Listen(Register);
		}

		public void Dispose()
		{
			_registerInteractable.Unlisten(Register);
		}
		
		private void Register(IInteractable interactable, int priority)
		{
			// A repeated registration is ignored and keeps its first priority.
			if (_interactables.Contains(interactable))
			{
				return;
			}
			
			_interactables.Add(interactable);
			_priorities.Add(priority);
		}

		public bool Check(Vector2 position)
		{
			IInteractable best         = null;
			// Priorities at or below -100000 can never be chosen.
			int           bestPriority = -100000;
			
			for (int i = 0, imax = _interactables.Count; i < imax; i++)
			{
				// The strict comparison means that, on equal priority, the earlier registration
				// wins.
				if (_priorities[i] > bestPriority && _interactables[i].Overlap(position))
				{
					best         = _interactables[i];
					bestPriority = _priorities[i];
				}
			}

			if (best != null)
			{
				best.Interact();
				return true;
			}

			return false;
		}

		public void Clear()
		{
			_interactables.Clear();
			_priorities.Clear();
		}
	}
}
