/*
 * Drives the update prompt. Listen binds the view's update button to opening a fixed external
 * address through Application.OpenURL, and its close button to the Menu window signal. The
 * Transitions class gets that signal from the injected WindowManager.
 */
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Extra.Acme.Helpers;
using Plugins.Extensions.Zenject.Source.Usage;
using Acme.Localization.Controllers;
using Acme.Quests.Interfaces;
using Obneria.Ux;

using UnityEngine;

public class UpdateWindowController : UxManager
	{
		private readonly UpdateWindow _view;
		private readonly Menu _menu;
		private readonly Transitions _transitions;
		
		public UpdateWindowController(UpdateWindow view, Menu menu,  Transitions transitions ) : base(view)
		{
			_view = view;
			_menu = menu;
			_transitions = transitions;
		}
		
		public override void Listen()
		{
			_view.Listen(OnUpdate, OnMenu);
		}
		
		private void OnUpdate()
		{
			// The window stays open after the address is opened; only the close button leaves it.
			Application.OpenURL("https://redirect.appmetrica.yandex.com/serve/TRACKING_LINK_ID");
		}
		
		private void OnMenu()
		{
		_transitions.Menu.Fire();
		}

		public class Transitions
		{
			public readonly OpenSignal<Menu> Menu;
			[Inject]
			public Transitions(WindowManager window)
			{
				Menu = window.Window<Menu>();
			}
		}
		
	}
