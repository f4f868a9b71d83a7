// Stand-in for the ad network SDK's scene object: it shows nothing and hands ad results back on a
// later frame, from Update, as the SDK's callbacks come back on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Acme.Ad
{
    public class AdSdk : MonoBehaviour
    {
        private List<Action> _posted = new List<Action>();
        private List<Action> _due = new List<Action>();

        public void Post(Action callback)
        {
            _posted.Add(callback);
        }

        // Posted this frame becomes due next frame, so no callback runs in the frame it was posted.
        private void Update()
        {
            var due = _due;
            _due = _posted;
            _posted = new List<Action>();
            foreach (var callback in due) callback();
        }
    }
}
