/*
 * Builds the tile puzzle at run time from a prefab instead of serialized cells. Initialiaze must
 * run before Listen or SetPositonCells, because it fills _cells. Each call to Initialiaze replaces
 * the previous square. Clicks go to the caller by cell index. Escape and background clicks call
 * back until ShowLights removes input and shows the lights.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class BarleyBreakLock2 : Prefab
    {
        [SerializeField]
        private GameObject _background;

        [SerializeField]
        private Lights _lights;

        [SerializeField]
        private Transform _basis;

		[SerializeField]
		private QuestSound _soundBeginPuzzle;

		[SerializeField]
		private QuestSound _soundMoveCell;

        private Action _onBack;

		/// <summary>
		/// Filled only by Initialiaze. Its length comes from settings.StartPosition, not from the
		/// number of cells in the prefab.
		/// </summary>
		private ButtonBarleyBreak2[] _cells;

        private GameObject _square;



        public void SetPositonCells(int[] locations)
		{
			for (int i = 0; i < _cells.Length; i++)
			{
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
			_lights.gameObject.SetActive(false);

			_soundBeginPuzzle.PlaySound();
			_lights.gameObject.SetActive(false);
		}


		public int getNumberFromCell(int clickCell)
		{
			return _cells[clickCell].GetNumber();
		}


		public override void Unlisten()
		{
			UIEventListenerHelper.UnlistenClick(_background);
			foreach (ButtonBarleyBreak2 cell in _cells)
			{
				cell.Unlisten();
			}
		}

		public void Initialiaze(BarleyLockSettings settings)
		{
			// Removes the square built by an earlier call, so calling it again does not leave a
			// second grid under _basis.
			DestroyCells();

			_square = Instantiate(settings.BarleySquarePrefab, _basis.transform, false);

			_square.SetActive(true);

			_square.transform.localPosition = Vector3.zero;

			_cells = new ButtonBarleyBreak2[settings.StartPosition.Length];

			var index = 0;

			// Children fill _cells in hierarchy order, so the prefab may hold no more
			// ButtonBarleyBreak2 children than StartPosition has entries.
			foreach (var cell in _square.GetComponentsInChildren<ButtonBarleyBreak2>())
			{
				_cells[index] = cell;

				_cells[index].gameObject.SetActive(true);

				// Lays the cells out in three columns, 206 units apart, starting at (-310, 310).
				// Index 4 falls in column 1, row 1, at (-104, 104).
				_cells[index].transform.localPosition = new Vector3(index % 3 * 206 - 310, -(index / 3) * 206 + 310, 0);

				index++;
			}
		}

		private void DestroyCells()
		{
			if (_square == null)
				return;

			Destroy(_square);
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
			_soundMoveCell.PlaySound();
		}

	}
}
