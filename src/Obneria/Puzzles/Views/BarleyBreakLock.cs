/*
 * Shows a grid of serialized cell buttons for a tile puzzle and forwards clicks on them to the
 * caller by index. SetPositonCells rearranges them, and clicks on the background or the Escape key
 * call the back callback. ShowLights stops all input before it shows the lights.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
	public class BarleyBreakLock : Prefab
	{
		[SerializeField]
		private GameObject _background;

		[SerializeField]
		private ButtonBarleyBreak[] _cells;

		[SerializeField]
		private Lights _lights;

		[SerializeField]
		private QuestSound _beginPuzzle;

		[SerializeField]
		private QuestSound _moveCell;


		private Action _onBack;


		public void SetPositonCells(int[] locations)
		{
			for (int i = 0; i < _cells.Length; i++)
			{
				// locations[i] names the cell that goes to slot i: for locations {2,0,1}, cell 2
				// moves to slot 0 and cell 0 to slot 1. The array needs at least as many entries
				// as there are cells.
				_cells[locations[i]].SetPosition(i);
			}
		}


		public void Listen(Action<int> onCells, Action onBack)
		{
			for (int i = 0; i < _cells.Length; i++)
			{
				_cells[i].Listen(onCells, i);
			}
			_onBack = onBack;

			UIEventListenerHelper.ListenClick(_background, onBack);

			_beginPuzzle.PlaySound();
			// Update reacts to Escape only while the lights are inactive, so hiding them here
			// turns the Escape shortcut on.
			_lights.gameObject.SetActive(false);
		}


		public int getNumberFromCell(int clickCell)
		{
			return _cells[clickCell].GetNumber();
		}


		public override void Unlisten()
		{
			UIEventListenerHelper.UnlistenClick(_background);
			foreach (ButtonBarleyBreak cell in _cells)
			{
				cell.Unlisten();
			}
		}


		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf)
			{
				_onBack();
			}
		}

		public void ShowLights(Action _action)
		{
			Unlisten();
			_lights.Show(_action);
		}


		public void PlaySoundMoveCell()
		{
			_moveCell.PlaySound();
		}
	}
}
