// Stand-in for NGUI (Scripts/Interaction): UIGrid layout, UIScrollView's panel and UICenterOnChild.MyCenterOn.
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

namespace Plugins.Extensions.NGUI.Scripts.Interaction
{
	public class UIGrid : MonoBehaviour
	{
		public float cellWidth = 200f;
		public float cellHeight = 200f;
		public int maxPerLine;

		// Active children, in order, left to right and then down, maxPerLine to a row (0: one row).
		public void Reposition()
		{
			int x = 0, y = 0;
			for (var i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i);
				if (!child.gameObject.activeSelf) continue;
				child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					y++;
				}
			}
		}
	}

	public class UIScrollView : MonoBehaviour
	{
		public UIPanel panel
		{
			get { return GetComponent<UIPanel>(); }
		}
	}

	public class UICenterOnChild : MonoBehaviour
	{
		// Scrolls the enclosing scroll view's panel until the target sits at the centre of its clip area, as NGUI's
		// CenterOn does for a vertical view. h, the panel's lower-left corner, is not needed: MapUi already keeps
		// the target level clear of the map's lower edge.
		public void MyCenterOn(Transform target, Vector3 h)
		{
			var p = transform;
			while (p != null && p.GetComponent<UIScrollView>() == null) p = p.parent;
			var panel = p != null ? p.GetComponent<UIScrollView>().panel : null;
			if (panel == null || target == null) return;
			var corners = panel.worldCorners;
			var t = panel.transform;
			var offset = t.InverseTransformPoint(target.position).y - t.InverseTransformPoint((corners[0] + corners[2]) * 0.5f).y;
			t.localPosition -= new Vector3(0f, offset, 0f);
			panel.clipOffset += new Vector2(0f, offset);
		}
	}
}
