/*
 * View for the update prompt. It forwards clicks on its update and close buttons to the callbacks
 * given in Listen and removes them in Unlisten. It fills its title, description and button labels
 * from strings passed in by the caller.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Ui.Components;
using UnityEngine;

public class UpdateWindow : Prefab
{
	[SerializeField] private global::Obneria.Ui.Components.Button _update;
	[SerializeField]private global::Obneria.Ui.Components.Button _close;
	[SerializeField]private UILabel _title;
	[SerializeField]private UILabel _description;
	[SerializeField]private UILabel _btnUpdate;
	[SerializeField]private UILabel _btnClose;

	
	public void Listen(Action onUpdateClick, Action onClose)
	{
		_update.Listen(onUpdateClick);
		_close.Listen(onClose);
	}

	public override void Unlisten()
	{
		_update.Unlisten();
		_close.Unlisten();
	}

	public void SetText(string title, string description)
	{
		_title.text = title;
		_description.text = description;
	}

	public void SetButtonText(string update, string close)
	{
		_btnUpdate.text = update;
		_btnClose.text = close;
	}
}
