using System;
using Plugins.Extensions.NGUI.Scripts.Internal;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A piece dragged with the pointer. On release it reports its index and the MatchPlace under
    /// its centre, or -1 when there is none; the view then moves it.
    /// </summary>
    public class Match : MonoBehaviour
    {
        private Action<ResultClick> _onPlace;
        private Action<int> _onEnterPlace;
        private Action<int> _onExitPlace;
        private MatchPlace[] _places;
        private int _index;
        private int _currentPlace = -1;
        private int _place = -1;
        private Vector2 _mousePosOnPress;
        private Vector2 _posOnPress;

        /// <summary>
        /// The piece starts on the place with its own index. Places are the MatchPlaces beside it.
        /// </summary>
        public void Listen(Action<ResultClick> onPlace, int index, Action<int> onEnterPlace, Action<int> onExitPlace)
        {
            _onPlace = onPlace;
            _index = index;
            _currentPlace = index;
            _onEnterPlace = onEnterPlace;
            _onExitPlace = onExitPlace;
            _places = transform.parent.GetComponentsInChildren<MatchPlace>();
            UIEventListener listener = UIEventListener.Get(gameObject);
            listener.onPress = OnPressed;
            listener.onDrag = OnDragged;
        }

        public void UnListen()
        {
            UIEventListener listener = GetComponent<UIEventListener>();
            if (listener == null) return;
            listener.onPress = null;
            listener.onDrag = null;
        }

        public int GetCurrentPlace()
        {
            return _currentPlace;
        }

        public void SetCurrentPlace(int place)
        {
            _currentPlace = place;
        }

        protected virtual void OnLift(int index)
        {
        }

        private void OnPressed(GameObject go, bool pressed)
        {
            if (pressed)
            {
                _mousePosOnPress = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
                _posOnPress = transform.position;
                _place = -1;
                OnLift(_index);
                return;
            }

            _place = FindPlace();
            _onPlace(new ResultClick { Index = _index, Place = _place });
        }

        /// <summary>
        /// Follows the pointer by the offset from the press point and reports each place it enters
        /// or leaves.
        /// </summary>
        private void OnDragged(GameObject go, Vector2 delta)
        {
            Vector2 mousePos = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            transform.position = _posOnPress + (mousePos - _mousePosOnPress);
            int place = FindPlace();
            if (place == _place) return;
            if (_place != -1 && _onExitPlace != null) _onExitPlace(_place);
            _place = place;
            if (_place != -1 && _onEnterPlace != null) _onEnterPlace(_place);
        }

        private int FindPlace()
        {
            foreach (MatchPlace place in _places)
            {
                if (place.GetComponent<Collider2D>().OverlapPoint(transform.position)) return place.Index;
            }

            return -1;
        }

        public struct ResultClick
        {
            public int Index;
            public int Place;
        }
    }
}
