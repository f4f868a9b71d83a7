// Stand-in for NGUI (Scripts/UI): label, sprite, root, panel clipping and UICamera (mainCamera and a host click). Nothing is drawn.
using Plugins.Extensions.NGUI.Scripts.Internal;
using UnityEngine;

namespace Plugins.Extensions.NGUI.Scripts.UI
{
	public class UILabel : UIWidget
	{
		public string text { get; set; } = "";
	}

	public class UISprite : UIWidget
	{
		public string spriteName { get; set; }
	}

	public class UIRoot : MonoBehaviour
	{
	}

	public class UIPanel : MonoBehaviour
	{
		// Centre (x, y) and size (z, w) of the clip area in the panel's space; clipOffset shifts it as the panel scrolls.
		public Vector4 baseClipRegion { get; set; }

		public Vector2 clipOffset { get; set; }

		// Bottom-left, top-left, top-right, bottom-right.
		public Vector3[] worldCorners
		{
			get
			{
				var r = baseClipRegion;
				float x0 = r.x + clipOffset.x - r.z / 2f, x1 = x0 + r.z, y0 = r.y + clipOffset.y - r.w / 2f, y1 = y0 + r.w;
				return new[]
				{
					transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)),
					transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f))
				};
			}
		}
	}

	public class UICamera : MonoBehaviour
	{
		// The UI is drawn by the main camera here.
		public static Camera mainCamera
		{
			get { return Camera.main; }
		}

		// Host click on a widget, as NGUI delivers a tap: press, release, click, to the object's UIEventListener.
		public static void Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return;
			var listener = go.GetComponent<UIEventListener>();
			if (listener == null) return;
			listener.onPress?.Invoke(go, true);
			listener.onPress?.Invoke(go, false);
			listener.onClick?.Invoke(go);
		}
	}
}
