/*
 * Button that passes every click straight through to its listener.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Obneria.Ui.Components
{
	public class PushButton : Button
	{
		protected override void Click()
		{
			OnComplete();
		}
	}
}
