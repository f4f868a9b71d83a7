/*
 * Turns clicks on a map level's object into a callback carrying that level's number. Listen stores
 * both and registers the click handler, and Unlisten removes the handler but keeps the stored
 * callback.
 */
using System;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Ui.Map
{
    public class WarShadowButton : MonoBehaviour
    {
        private Action<int> _callback;
        private int _level;
        
        public void Listen(Action<int> action, int level)
        {
            _callback = action;
            
            _level = level;

            UIEventListenerHelper.ListenClick(gameObject, Click);
        }

        private void Click()
        {
            _callback(_level);
        }

        public void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(gameObject);
        }
    }
}
