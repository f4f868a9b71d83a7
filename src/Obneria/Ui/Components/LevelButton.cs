/*
 * Level-select button that shows a padded number. It fires its callback only when the level is
 * enabled. A separate marker shows a check.
 */
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Obneria.Ui.Components
{
	public class LevelButton : Button
	{
		[SerializeField] private UILabel _label;
		[SerializeField] private GameObject _disabled;
		[SerializeField] private GameObject _check;

		private bool _isEnabled;

		public void Set(int index, bool isEnabled)
		{
			_isEnabled = isEnabled;
			// Pads to three digits: index 5 gives "005" and index 12 gives "012".
			_label.text = "0" + (index < 10 ? "0" + index : index.ToString());
			_disabled.SetActive(!isEnabled);
			_label.gameObject.SetActive(isEnabled);
		}

		/// <summary>
		/// Clicks on a disabled level still reach this method, because the press sound plays in the
		/// base class, but the callback is not run.
		/// </summary>
		protected override void Click()
		{
			if (_isEnabled)
				OnComplete();
		}

		public void SetCheck(bool active)
		{
			_check.SetActive(active);
		}
	}
}
