/*
 * Level-select screen. It lazily builds 36 level buttons in a grid and reuses them on every later
 * Listen call. Each button is enabled up to maxOpenedLevel and checked when its saved state is 2.
 * The back button and selections are forwarded to the caller's actions.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Obneria.Ui.Components;
using Plugins.Extensions.NGUI.Scripts.Interaction;
using UnityEngine;
using Button = Obneria.Ui.Components.Button;

// ReSharper disable once CheckNamespace

namespace Obneria.Ui
{
	public class Levels : Prefab
	{
		[SerializeField] private Button _back;
		[SerializeField] private LevelButton _level;
		[SerializeField] private UIGrid _grid;

		private LevelButton[] _levels;

		private bool _isChange4x3;

		public void Listen(Action<int> onSelect, Action onMenu)
		{
			_back.Listen(onMenu);
			var checkLevel = LevelsCheck.LoadLevelsCheck();
			var maxLevel = PlayerPrefs.GetInt("maxOpenedLevel");
			// A negative saved value is clamped so that at least the first level stays selectable.
			if (maxLevel < 0)
				maxLevel = 0;
			D.Log("maxlevel=", maxLevel);
			if (_levels == null) _levels = new LevelButton[36];
			for (var i = 0; i < _levels.Length; i++)
			{
				if (_levels[i] == null) _levels[i] = Instantiate(_level, _grid.transform, false);
				// Copied inside the loop so each lambda captures its own value. onSelect receives
				// the zero-based index, so button "001" reports 0.
				var index = i + 1;
				_levels[i].Set(index, i < maxLevel + 1);
				_levels[i].Listen(() => onSelect(index - 1));
				_levels[i].SetCheck(checkLevel[i] == 2);
			}

			// Repositioning after the buttons are created lays them out in the grid.
			_grid.Reposition();
		}

		public override void Unlisten()
		{
			_back.Unlisten();
			foreach (var l in _levels)
				l.Unlisten();
		}
	}
}
