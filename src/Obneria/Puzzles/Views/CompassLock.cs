/*
 * Runs a puzzle in which clicking a compass point tells the caller which point was clicked; the
 * caller then moves the ball with MoveBall. When the ball stops, SetReady calls the ready callback
 * and plays the ball sound. Unlisten clears that callback, so a move that ends after Unlisten
 * stays silent. Escape and the background call back until ShowLights shows the lights.
 */
using System;
using DG.Tweening;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
	public class CompassLock : Prefab
	{
		[SerializeField]
		private GameObject _background;

		[SerializeField]
		private GameObject _ball;

		[SerializeField]
		private CompassPoint[] _points;

		[SerializeField]
		private CompassPoint _startPoint;

        [SerializeField]
        private Lights _lights;

        [SerializeField]
        private QuestSound _sound;

        [SerializeField]
        private QuestSound _soundBall;

        private Action _onReady;
        private Action _onBack;
        public CompassPoint StartPoint
        {
            get
            {
                return _startPoint;
            }
        }
		
		
		public void Listen(Action<CompassPoint> onPoint, Action onBack, Action onReady)
		{
			_onReady = onReady;
			
			UIEventListenerHelper.ListenClick(_background, onBack);
			_onBack = onBack;

			foreach (var point in _points)
			{
				UIEventListenerHelper.ListenClick(point.gameObject, onPoint, point);
			}

			_lights.gameObject.SetActive(false);
            _sound.PlaySound();
		}


		public override void Unlisten()
		{
			UIEventListenerHelper.UnlistenClick(_background);
			foreach (var point in _points)
			{
				UIEventListenerHelper.UnlistenClick(point.gameObject);
			}
			_onReady = null;
        }


		public void MoveBall(Vector2 point, float duration)
		{
			_ball.transform
				.DOLocalMove(point, duration)
				.OnComplete(SetReady);
		}


		/// <summary>
		/// Does nothing while no ready callback is set, that is, before Listen or after Unlisten.
		/// </summary>
		public void SetReady()
		{
			if(_onReady != null)
            {
				_onReady();
                _soundBall.PlaySound();
            }
		}


		/// <summary>
		/// Returns the point's position in _points as text, such as "2", or an empty string when
		/// the point is not in the array.
		/// </summary>
		public string GetPointIndex(CompassPoint point)
		{
			for (int i = 0; i < _points.Length; i++)
			{
				if (_points[i] == point)
					return i.ToString();
			}


			return string.Empty;
		}


		/// <summary>
		/// Calls SetReady at once and again when the 0.25-second tween back to the start point
		/// completes, so the ready callback and the ball sound run twice.
		/// </summary>
		public void ResetBall()
		{
			MoveBall(_startPoint.transform.localPosition, 0.25f);

			SetReady();
		}

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf)
            {
                _onBack();
            }
        }

        public void ShowLights(Action _action, Action _action2)
        {
            Unlisten();
  
            _lights.Show(_action, _action2);
        }
	}
}
