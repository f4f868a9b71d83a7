/*
 * Runs a rope-pulling memory puzzle. The red button plays back the configured sequence one rope at
 * a time, chaining tween callbacks through NextRope and Backward until every step has played. Each
 * player press pulls one rope and records its 1-based number. If the recorded presses contain the
 * sequence as a contiguous run, the ropes stop listening and the win event fires. When no rope
 * targets are set, a rope tweens to where it already stands and its per-rope event is invoked
 * instead.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;
using Obneria.Gameplay.Widgets;
using Widgets.Buttons;

namespace Obneria.Puzzles.InternalPuzzles
{
	public class RopesAndButton : MonoBehaviour
	{
		/// <summary>
		/// Holds 1-based rope numbers, so each entry minus 1 indexes the ropes, targets, events and
		/// sounds.
		/// </summary>
		[SerializeField] private int[] _sequence;

		[SerializeField] private UnityEvent _onWin;

		[Header("Red Button")]
		[SerializeField] private GameObject _redButton;
		[SerializeField] private GameObject _redButtonPress;

		[Header("Ropes")]
		[SerializeField] private IndexedButton[] _ropesMoves;
		[SerializeField] private GameObject[] _targetsForRope;
		[SerializeField] private UnityEvent[] _actionForRope;
		[SerializeField] private QuestSound[] _ropeSound;

		private Vector3[] _startPos;

		private List<int> _answerSequence;

		/// <summary>
		/// _seqRope is the playback step, -1 when idle. _pressRope is the rope the player is
		/// pulling, -1 when none, and it blocks further presses until that rope returns.
		/// </summary>
		private int _seqRope = -1;
		private int _pressRope = -1;
	
		private void Start()
		{
			_startPos = new Vector3[_ropesMoves.Length];
			for (int i = 0; i < _startPos.Length; i++)
			{
				_startPos[i] = _ropesMoves[i].transform.position;
			}

		  for (int i = 0; i < _ropesMoves.Length; i++)
		  {
		    _ropesMoves[i].Listen(OnPress, i);
		  }

			_answerSequence = new List<int>();
		}

		private void OnPress(int index)
		{
			D.Log(index);

			if (_pressRope != -1)
			{
				return;
			}
			_pressRope = index;

			_answerSequence.Add(index+1);

			_ropeSound[index].PlaySound();

			if (_targetsForRope.Length != 0)
			{
				_ropesMoves[index].transform.DOMove(_targetsForRope[index].transform.position, 0.3f).OnComplete(Backward2);
			}
			else
			{
				_ropesMoves[index].transform.DOMove(_ropesMoves[index].transform.position, 0.3f).OnComplete(Backward2);
				_actionForRope[index].Invoke();
			}

			if (CheckWin())
			{
			  Unlisten();
				_onWin.Invoke();
			}
		}

		private void Unlisten()
		{
		    for (int i = 0; i < _ropesMoves.Length; i++)
		    {
		      _ropesMoves[i].Unlisten();
		    }
		}
		
		private bool CheckWin()
		{
			// Slides a window the length of the sequence over the presses; e.g. presses 2,1,3,2
			// match the sequence 1,3,2 at offset 1. With fewer presses than the sequence length,
			// the loop does not run.
			for (int i = 0; i < _answerSequence.Count - _sequence.Length + 1; i++)
			{
				var found = 0;
				for (int j = 0; j < _sequence.Length; j++)
				{
					if (_answerSequence[i + j] == _sequence[j])
					{
						found++;
					}
				}

				if (found == _sequence.Length)
				{
					return true;
				}
			}
			return false;
		}

		public void PressRedButton()
		{
			if (_seqRope != -1)
			{
				return;
			}
			// Playback clears earlier presses, so a win needs the full sequence entered
			// afterwards.
			_answerSequence.Clear();
			_redButton.SetActive(false);
			_redButtonPress.SetActive(true);

			NextRope();
		}

		public void NextRope()
		{
			_seqRope++;
			if (_seqRope == _sequence.Length)
			{
				_redButton.SetActive(true);
				_redButtonPress.SetActive(false);
				_seqRope = -1;
				return;
			}

			_ropeSound[_sequence[_seqRope] - 1].PlaySound();
			if (_targetsForRope.Length != 0)
			{
				_ropesMoves[_sequence[_seqRope] - 1].transform.DOMove(_targetsForRope[_sequence[_seqRope] - 1].transform.position, 0.4f).OnComplete(Backward);
			}
			else
			{
				_actionForRope[_sequence[_seqRope] - 1].Invoke();
				_ropesMoves[_sequence[_seqRope] - 1].transform.DOMove(_ropesMoves[_sequence[_seqRope] - 1].transform.position, 0.4f).OnComplete(Backward);
			}
			
		}

		private void Backward()
		{
			_ropesMoves[_sequence[_seqRope] - 1].transform.DOMove(_startPos[_sequence[_seqRope] - 1], 0.2f).OnComplete(NextRope);
		}

		private void Backward2()
		{
			_ropesMoves[_pressRope].transform.DOMove(_startPos[_pressRope], 0.1f).OnComplete(EndBackward2);
		}

		private void EndBackward2()
		{
			_pressRope = -1;
		}
	}
}
