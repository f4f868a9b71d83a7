/*
 * Wraps Unity mouse input and conversions with the main camera.
 */
using Plugins.Extensions.Utils;
using UnityEngine;

namespace Extra.Helpers
{
	public class InputHelper
	{
		public Vector2 MousePosition()
		{
			return Input.mousePosition;
		}
		
		public Vector2 ScreenPosition(Vector3 position)
		{
			return Camera.main.WorldToScreenPoint(position);
		}

		private Vector3 DepthOffset(Transform transform)
		{
			// The result is the z distance from the camera to the object, e.g. camera z -10 and
			// object z 0 give (0, 0, 10).
			return new Vector3(0, 0, 1) * (-(Camera.main.transform.position-transform.position).z);
		}
		
		public bool IsGame()
		{
			// Returns true every time, so Click, Released and Pressed reduce to Unity's mouse
			// button queries.
			return true;
		}

		public bool Click(int button = 0)
		{
			return IsGame() && Input.GetMouseButtonDown(button);
		}

		public bool Released(int button = 0)
		{
			return IsGame() && Input.GetMouseButtonUp(button);
		}

		public bool Pressed(int button = 0)
		{
			return IsGame() && Input.GetMouseButton(button);
		}

		public bool InRadius(Transform transform, float radius)
		{
			// Compares the cursor, converted at the object's depth, with the object's position.
			return MathUtils.Length(Position(transform), transform.position) < radius;
		}

		public Vector3 CursorPosition()
		{
			return MathUtils.WorldPoint(Input.mousePosition, Camera.main);
		}
		
		public Vector2 CursorPosition2D()
		{
			return MathUtils.WorldPoint(Input.mousePosition, Camera.main);
		}
		
		public Vector3 Position(Transform transform)
		{
			return MathUtils.WorldPoint(Input.mousePosition + DepthOffset(transform), Camera.main);
		}

		public Vector3 Position(Transform transform, Vector3 pointer)
		{
			return MathUtils.WorldPoint(pointer + DepthOffset(transform), Camera.main);
		}
	}
}
