/*
 * A contract for receiving the current 2D position while something is dragged.
 */
using UnityEngine;

namespace Extra.Cola.Interfaces
{
	public interface IOnDragging
	{
		void OnDragging(Vector2 position);
	}
}
