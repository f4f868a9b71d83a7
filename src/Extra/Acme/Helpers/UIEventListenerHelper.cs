using System;
using Plugins.Extensions.NGUI.Scripts.Interaction;
using UnityEngine;

namespace Extra.Acme.Helpers
{
    /// <summary>
    /// Click listening over NGUI's UIEventListener. A new listener replaces the earlier one.
    /// </summary>
    public static class UIEventListenerHelper
    {
        public static void ListenClick(GameObject go, Action onClick)
        {
            UIEventListener.Get(go).onClick = _ => onClick();
        }

        public static void ListenClick<T>(GameObject go, Action<T> onClick, T arg)
        {
            UIEventListener.Get(go).onClick = _ => onClick(arg);
        }

        /// <summary>
        /// Safe to call twice or on an object that was never listened.
        /// </summary>
        public static void UnlistenClick(GameObject go)
        {
            var listener = go.GetComponent<UIEventListener>();
            if (listener != null)
                listener.onClick = null;
        }
    }
}
