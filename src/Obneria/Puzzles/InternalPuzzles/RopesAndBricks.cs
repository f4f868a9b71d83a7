/*
 * Records which of three bricks are placed. The win event fires when bricks 0 and 2 are on but 1
 * is off, and the lose event fires when all three are on.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Puzzles.InternalPuzzles
{
	public class RopesAndBricks : MonoBehaviour
	{

		[SerializeField] private UnityEvent _onWin;
		[SerializeField] private UnityEvent _onLose;
	
		private bool[] _winSequence = new bool[3];

		public void BrickOn(int index)
		{
			_winSequence[index] = true;
			if (CheckWin())
			{
				_onWin.Invoke();
			}
			if (CheckLose())
			{
				_onLose.Invoke();
			}
		}

		private bool CheckWin()
		{
			return _winSequence[0] && _winSequence[1] == false && _winSequence[2];
		}

		private bool CheckLose()
		{
			return _winSequence[0] && _winSequence[1] && _winSequence[2];
		}
	}
}
