/*
 * Runs the pause screen. It binds the view's buttons to restart, skip, resume, menu and the music
 * and sound toggles. It also sets the skip label and the toggle states from the current room and
 * the player volumes. Skipping a level costs a rewarded video: OnSkip asks the ad service to show
 * one, and ResolveVideo completes the level only when the result is Processed. Screen changes go
 * through the Transitions signals, which are built from the injected WindowManager.
 */
using System;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Extra.AudioManagers;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Gameplay;
using Obneria.Ui;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Localization.Controllers;

namespace Obneria.Ux
{
	public class Pause : UxManager
	{
		private readonly Obneria.Ui.Pause _view;
		private readonly Transitions _transitions;
		private readonly AudioPlayer _audio;
		private readonly MusicPlayer _music;
		private readonly BannerController _banners;
		private readonly PaidAdvertise _adSdk;
		private readonly RoomController _roomController;
		private readonly LocalizationManager _localizationManager;

		public Pause(Obneria.Ui.Pause view, Transitions transitions, AudioPlayer audio, MusicPlayer music, BannerController banners, PaidAdvertise adSdk, RoomController roomController, LocalizationManager localizationManager)
			: base(view)
		{
			_view = view;
			_transitions = transitions;
			_audio = audio;
			_music = music;
			_banners = banners;
			_adSdk = adSdk;
			_roomController = roomController;
			_localizationManager = localizationManager;
		}

		public override void Listen()
		{
			// Resume is wired straight to the Game window signal and has no handler of its own.
			_view.Listen(OnRestart, OnSkip, _transitions.Game.Fire, GoToMenu, OnMusic, OnSound);
			
			D.Log("last", _roomController.CurrentRoomIndex == _roomController.GetLastLevel);
			// On the last level the skip button shows a last-level message, and OnSkip does
			// nothing there.
			if (_roomController.CurrentRoomIndex != _roomController.GetLastLevel)
			{
				_view.SetSkipText(_localizationManager.Get("Tips", "SkipLevel"));
			}
			else
			{
				_view.SetSkipText(_localizationManager.Get("Pause", "LastLevel"));
			}

			_view.SetStatePlayers(_music.Volume > 0, _audio.Volume > 0);
		}

		private void OnMusic(bool state)
		{
			// Volume is all or nothing: true sets it to 1 and false mutes it with 0.
			_music.Volume = state ? 1.0f : 0;
		}

		private void OnSound(bool state)
		{
			_audio.Volume = state ? 1.0f : 0;
		}

		private void OnSkip()
		{
			if (_roomController.CurrentRoomIndex == _roomController.GetLastLevel) return;
			D.Log("level", _roomController.CurrentRoomIndex);
			_view.SetSkipText(_localizationManager.Get("Tips", "Loading"));
			// Show gets ResolveVideo as its callback, and another video is preloaded right after
			// the request.
			_adSdk.Show(Advertise.Video, ResolveVideo);
			_adSdk.Preload(Advertise.Video);
		}

		private void ResolveVideo(AdvertiseResult result)
		{
			switch (result)
			{
					case AdvertiseResult.Processed:
						D.Log("Show Video");
						_view.SetSkipText(_localizationManager.Get("Tips", "SkipLevel"));
						_roomController.CompleteLevel(false);
						break;
					case AdvertiseResult.NoInternet:
						D.Log("NO INTERNET!!!");
						_view.SetSkipText(_localizationManager.Get("Pause", "NoInet"));
						break;
					// When the video is not ready, fails or is skipped, the label is restored and
					// another video is preloaded, and the level is left as it is.
					case AdvertiseResult.NotReady:
					case AdvertiseResult.Error:
					case AdvertiseResult.Skipped:
						_view.SetSkipText(_localizationManager.Get("Tips", "SkipLevel"));
						_adSdk.Preload(Advertise.Video);
						break;
					default:
						throw new ArgumentOutOfRangeException("result", result, null);
			}
		}

		private void OnRestart()
		{
			_roomController.RestartLevel();
			_transitions.Game.Fire();
		}

		public override void Show()
		{
			base.Show();
		}

		public void GoToMenu()
		{
			_roomController.ResetRoom();
			_transitions.Menu.Fire();
		}

		public class Transitions
		{
			public readonly OpenSignal<Menu> Menu;
			public readonly OpenSignal<Game> Game;

			[Inject]
			public Transitions(WindowManager window)
			{
				Menu = window.Window<Menu>();
				Game = window.Window<Game>();
			}
		}
	}
}
