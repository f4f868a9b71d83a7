/*
 * Routes clicks on this GameObject to a callback through UIEventListenerHelper and removes them in
 * Unlisten.
 */
using System;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Widgets.Buttons
{
	public class SimpleButton : MonoBehaviour
	{
		public void Listen(Action callback)
		{
			UIEventListenerHelper.ListenClick(gameObject, callback);
		}

		public void Unlisten()
		{
			UIEventListenerHelper.UnlistenClick(gameObject);
		}
	}
}
