/*
 * Shows a three-by-three grid of number labels, some of them editable, and a target sum taken from
 * the settings. Initialiaze marks which cells can be clicked and writes the sum into every _summa
 * label. Listen reports clicks by cell index. Background clicks call onExit and Escape calls
 * onBack, so the two ways out can differ.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Settings;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
	public class CellsLock : Prefab
	{
		[SerializeField]
		private UILabel[] _cells;

		[SerializeField]
		private GameObject _background;

		[SerializeField]
		private Lights _lights;

		[SerializeField]
		private UILabel[] _summa;

		private Action _onBack;

		public void Listen(Action<int> onCells, Action onBack, Action onExit)
		{
			for (int i = 0; i < _cells.Length; i++)
			{
				UIEventListenerHelper.ListenClick(_cells[i].gameObject, onCells, i);
			}
			UIEventListenerHelper.ListenClick(_background, onExit);
			_lights.gameObject.SetActive(false);
			_onBack = onBack;
		}

		public override void Unlisten()
		{
			foreach (UILabel cell in _cells)
			{
				UIEventListenerHelper.UnlistenClick(cell.gameObject);
			}
			UIEventListenerHelper.UnlistenClick(_background);
		}

		public void RefreshCell(int index, int value)
		{
			// Shows only positive values. A value of 0 or -1 leaves the label empty.
			_cells[index].text = ((value > 0) ? value.ToString() : string.Empty);
		}
		
		
		public void ShowLights(Action _action)
		{
			Unlisten();
			_lights.Show(_action);
		}
		
		
		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !_lights.gameObject.activeSelf)
			{
				_onBack();
			}
		}

		public void Initialiaze(CellsLockSettings settings)
		{
			for (var i = 0; i < _cells.Length; i++)
			{
				RefreshCell(i, settings.NumbersForCells[i]);
				// A value of -1 marks an open cell: only those cells keep their collider, get the
				// tinted sprite and a red label. Prefilled cells stay white and cannot be clicked.
				_cells[i].GetComponent<BoxCollider2D>().enabled = settings.NumbersForCells[i] == -1;
				_cells[i].GetComponentInChildren<UISprite>().color = settings.NumbersForCells[i] == -1 ? new Color(145 / 255f, 142 / 255f, 101 / 255f) : Color.white;
				_cells[i].color = settings.NumbersForCells[i] == -1 ? Color.red : Color.white;
			}
		
			var checkSum = 0;
		
			// Looks for the first row that has no open cell. A -1 resets the row sum to -1000, so
			// a row like {-1,5,3} ends at -993. A full row like {2,7,6} gives 15 and stops the
			// search. If every row has an open cell, the last row's negative sum is shown.
			for (var i = 0; i < 3; i++)
			{
				checkSum = 0;
				for (var j = 0; j < 3; j++)
				{
					D.Log(i,j,settings.NumbersForCells[i*3+j]);
					if (settings.NumbersForCells[i*3+j] == -1)
						checkSum = -1000;
					
					checkSum += settings.NumbersForCells[i * 3 + j];
				}

				if (checkSum > 0)
					break;	

			}
			
			for (var i = 0; i < _summa.Length; i++)
			{
				 _summa[i].text = checkSum.ToString();

			}

			
		}
	}
}
