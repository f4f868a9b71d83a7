/*
 * A contract for an element that hit-tests a 2D point and can be activated.
 */
using UnityEngine;

namespace Extra.Cola.Interfaces
{
	public interface IInteractable
	{
		bool Overlap(Vector2 point);
		void Interact();
	}
}
