// Stand-in for NGUI (Scripts/Internal): UIWidget's size, colour and depth and the per-object UIEventListener. Nothing is drawn.
using UnityEngine;

namespace Plugins.Extensions.NGUI.Scripts.Internal
{
	public class UIWidget : MonoBehaviour
	{
		private Color _color = Color.white;

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public float alpha
		{
			get { return _color.a; }
			set { _color.a = value; }
		}

		public int width { get; set; } = 100;

		public int height { get; set; } = 100;

		// Draw order inside the panel: a higher depth draws on top.
		public int depth { get; set; }

		public float aspectRatio
		{
			get { return height == 0 ? 1f : (float) width / height; }
		}

		// The widget's rectangle in its parent's space, the pivot at its centre.
		public void SetRect(float x, float y, float width, float height)
		{
			this.width = Mathf.FloorToInt(width + 0.5f);
			this.height = Mathf.FloorToInt(height + 0.5f);
			transform.localPosition = new Vector3(Mathf.FloorToInt(x + width * 0.5f), Mathf.FloorToInt(y + height * 0.5f), transform.localPosition.z);
		}

		// Without an atlas there is no native size, so the size is kept.
		public virtual void MakePixelPerfect()
		{
		}
	}

	public class UIEventListener : MonoBehaviour
	{
		public delegate void VoidDelegate(GameObject go);
		public delegate void BoolDelegate(GameObject go, bool state);
		public delegate void VectorDelegate(GameObject go, Vector2 delta);

		public VoidDelegate onClick;
		public BoolDelegate onPress;
		public VectorDelegate onDrag;

		public static UIEventListener Get(GameObject go)
		{
			var listener = go.GetComponent<UIEventListener>();
			return listener != null ? listener : go.AddComponent<UIEventListener>();
		}
	}
}
