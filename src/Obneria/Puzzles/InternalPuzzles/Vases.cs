/*
 * Records vase presses and fires the win event when the presses contain the configured sequence as
 * a contiguous run. After four or more presses without a match, it triggers the darkness effect,
 * shows the screamer and restores every vase, replacing the press list so the next attempt starts
 * empty.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Obneria.Gameplay.Widgets;

namespace Obneria.Puzzles.InternalPuzzles
{
	public class Vases : MonoBehaviour
	{
		[SerializeField] private int[] _sequence;
		[SerializeField] private FallingObject[] _vases;
		[SerializeField] private GameObject[] _brokenVases;

		[SerializeField] private QuestColor _darkness;
		[SerializeField] private Screamer _screamer;
	
		[SerializeField] private UnityEvent _onWin;

		private List<int> _answerSequence;

		void Start()
		{
			Init();
		}

		/// <summary>
		/// Re-enables every vase and hides its broken copy, so _brokenVases needs at least as many
		/// entries as _vases.
		/// </summary>
		private void Init()
		{
			for (int i = 0; i < _vases.Length; i++)
			{
				_vases[i].gameObject.SetActive(true);
				_vases[i].SetActive(true);
				_brokenVases[i].SetActive(false);
			}
			_answerSequence = new List<int>();
		}
	
		public void OnPress(int index)
		{
			D.Plain("Press", index).Red.Log();
			_answerSequence.Add(index);
			if (CheckWin())
			{
				_onWin.Invoke();
			}
			else if (_answerSequence.Count >= 4)
			{
				_darkness.Initialize();
				_darkness.Trigger();
				_screamer.gameObject.SetActive(true);

				Init();
			}
		}

		private bool CheckWin()
		{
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
	}
}
