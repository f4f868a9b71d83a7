/*
 * Turns the object by -30 degrees around z per call and ignores calls while a half-second turn
 * runs. The win event fires when the settled angle, reduced to 0..330, matches a configured
 * winning angle.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Obneria.Puzzles.InternalPuzzles
{
	public class Clock : MonoBehaviour
	{
		[SerializeField] private int[] _angleWin;

		[SerializeField] private UnityEvent _win;

		private bool _isRotate;

		private int _angle;
		
		public void Rotate()
		{
			if (_isRotate)
			{
				return;
			}

			_angle -= 30;

			// Keeps the stored angle in -30..-360; e.g. -360 % 360 gives 0 in CheckWin.
			if (_angle == -390)
			{
				_angle = -30;
			}
			
			_isRotate = true;
			transform.DORotate(new Vector3(0, 0, _angle), 0.5f).OnComplete(EndRotate);
		}

		private void EndRotate()
		{
			_isRotate = false;
			if (CheckWin())
			{
				_win.Invoke();
			}
		}

		private bool CheckWin()
		{
			var angle = Mathf.Abs(_angle % 360);
			D.Log("angle=", angle);
			for (int i = 0; i < _angleWin.Length; i++)
			{
				if (angle == _angleWin[i])
				{
					D.Log("win");
					return true;
				}
			}
			return false;
		}
	}
}
