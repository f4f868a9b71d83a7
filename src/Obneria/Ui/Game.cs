/*
 * In-game HUD. It wires pause, tips and cell callbacks, and runs a per-frame tick while it is
 * listening. Set fills each cell from the container by matching position. The remaining methods
 * show or hide the hand, tips, pause button and fade, and format the level title. Unlisten clears
 * the tick, so Update stops calling back into the game.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Extra.Backpack.Models;
using Obneria.Ui.Components;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Button = Obneria.Ui.Components.Button;

// ReSharper disable once CheckNamespace

namespace Obneria.Ui
{
	public class Game : Prefab
	{
		[SerializeField] private PushButton _pause;
		[SerializeField] private PushButton _tips;

		[SerializeField] private UISprite _fade;
		[SerializeField] private Cell[] _cells;
		[SerializeField] private HandController _hand;
		[SerializeField] private UILabel _levelName;

		private Action _tick;

		public void Listen(Action onPause, Action onTips, Action<int> onCell, Action tick)
		{
			_pause.Listen(onPause);
			_tips.Listen(onTips);
			// Stored here, not subscribed, because Update polls it every frame.
			_tick = tick;
			foreach (var cell in _cells)
				cell.Listen(onCell);
		}

		public override void Unlisten()
		{
			_pause.Unlisten();
			_tips.Unlisten();
			_tick = null;
			foreach (var cell in _cells)
				cell.Unlisten();
		}

		public void Set(Container container)
		{
			// Takes its length from _cells, so container.Cells must hold at least as many entries
			// as there are cells.
			for (var i = 0; i < _cells.Length; i++)
				_cells[i].Set(i, container.Cells[i]);
		}

		public void DeactivateFade()
		{
			GameObjectHelpers.Deactivate(_fade);
		}

		private void Update()
		{
			_tick?.Invoke();
		}

		public void SetActiveTips(bool active)
		{
			_tips.gameObject.SetActive(active);
		}
		public void SetHandActive(bool active)
		{
			_hand.gameObject.SetActive(active);
		}
		public void ShowHand(int index)
		{
			_hand.Show(index);
		}

		public int GetCurrentHandController()
		{
			return _hand.GetCurrentController();
		}

		public void SetLevelName(String title, int number)
		{
			// Pads to two digits: number 7 gives title + "07", and 12 gives title + "12".
			_levelName.text = title + (number < 10 ? "0" + number : number.ToString());
		}

		public void ShowPauseButton(bool show)
		{
			_pause.gameObject.SetActive(show);
		}
	}
}
