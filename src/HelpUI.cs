/*
 * Help screen that forwards its toggle and button clicks to caller-supplied actions. Both the
 * continue and close buttons run the same back action. The screen can also set the toggle's shown
 * state and the help text.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Obneria.Ui.Components;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

// ReSharper disable once CheckNamespace

public class HelpUI : Prefab
{
	[SerializeField] private PushButton _continue;
	[SerializeField] private PushButton _close;
	[SerializeField] private ToggleButton _showHelp;
	[SerializeField] private UILabel _helpText;

	/// <summary>
	/// Both the continue and close buttons take the same onBack action, so either one returns the
	/// caller to the same place.
	/// </summary>
	public void Listen(Action<bool> onToggle, Action onBack)
	{
		_showHelp.Listen(onToggle);
		_continue.Listen(onBack);
		_close.Listen(onBack);

	}

	/// <summary>
	/// Only changes the toggle's visible state; ToggleButton.SetState does not call the onToggle
	/// action.
	/// </summary>
	public void SetToggleShowHelp(bool active)
	{
		_showHelp.SetState(active);
	}

	public override void Unlisten()
	{
		_continue.Unlisten();
	}

	public void SetHelpText(String text)
	{
		_helpText.text = text;
	}
}
