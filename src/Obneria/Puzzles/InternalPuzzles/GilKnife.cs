/*
 * Drops the object to a target with a configured ease, then raises it back to its start position,
 * ignoring new drops until the return ends. Every frame it records whether the vase marker has
 * reached the target's x. If that holds when a drop lands, the vase event fires, at most once.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Obneria.Puzzles.InternalPuzzles
{
	public class GilKnife : MonoBehaviour
	{
		[SerializeField] private Transform _targetDown;
		[SerializeField] private Ease _ease;
		[SerializeField] private float _timeDown;
		[SerializeField] private float _timeUp;

		[SerializeField] private Transform _vaseCoords;
		[SerializeField] private Transform _targetForVase;

		[SerializeField] private UnityEvent _vaseEvent;
	
		private Vector3 _startCoords;
		private bool _inMove;

		private bool _isVase;
		private bool _isAlreadyVase;

		void Start()
		{
			_inMove = false;
			_isVase = false;
			_isAlreadyVase = false;
			// World-space start position, captured once; every return tween goes back here.
			_startCoords = transform.position;
		}

		private void Update()
		{
			_isVase = _vaseCoords.position.x >= _targetForVase.position.x;
			D.Log(_isVase);
		}

		public void MoveDown()
		{
			if (_inMove)
			{
				return;
			}
		
			_inMove = true;
		
			transform.DOMove(_targetDown.position, _timeDown).SetEase(_ease).OnComplete(OnEndDown);
		}

		private void OnEndDown()
		{
			// _isAlreadyVase is set by the first hit, so later drops can't fire the event again.
			if (_isVase && !_isAlreadyVase)
			{
				_vaseEvent.Invoke();
				_isAlreadyVase = true;
			}
			transform.DOMove(_startCoords, _timeUp).OnComplete(EndMoving);
		}

		public void SetPause()
		{
			// Only pauses the tweens, so _inMove stays true and MoveDown keeps ignoring calls
			// until a tween resumes and finishes.
			transform.DOPause();
		}

		private void EndMoving()
		{
			_inMove = false;
		}
	}
}
