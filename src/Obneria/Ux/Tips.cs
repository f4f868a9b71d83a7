/*
 * Runs the tips screen. Here the player unlocks up to four slots for the current room by watching
 * rewarded videos, and unlocking the fourth slot completes the level instead of showing a hint.
 * All handlers share the _currentTip index and the _tipsShow unlock flags. The view's buttons call
 * OnGetTip, OnPreviousTip, OnNextTip and OnClose, and the ad callback ResolveVideo marks a slot as
 * unlocked. Each Listen restores this state from PlayerPrefs and OnClose writes it back.
 * AppMetrica events report both the screen opening and each video request.
 */
using System;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Gameplay;
using Obneria.Ui;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Localization.Controllers;

namespace Obneria.Ux
{
	public class Tips : UxManager
	{
		private readonly Obneria.Ui.Tips _view;
		private readonly LocalizationManager _localization;
		private readonly RoomController _roomController;
		private readonly PaidAdvertise _adSdk;
		private readonly Transitions _transitions;
		/// <summary>
		/// Holds the room index seen at the last Listen. It starts at 0, so the first Listen in
		/// room 0 skips the view reset and the open event.
		/// </summary>
		private int _level;
		private bool _listened;
		private int _currentTip;

		/// <summary>
		/// One unlock flag per slot, indexes 0 to 3. A slot must be unlocked before OnNextTip moves
		/// past it.
		/// </summary>
		private bool[] _tipsShow;

		public Tips(Obneria.Ui.Tips view, LocalizationManager localization, RoomController roomController, PaidAdvertise adSdk, Transitions transitions)
			: base(view)
		{
			_view = view;
			_localization = localization;
			_roomController = roomController;
			_adSdk = adSdk;
			_transitions = transitions;
		}

		private void SaveCurrentTips()
		{
			// The keys carry no room number, so the same saved slots are read back whatever room
			// is current.
			UnityEngine.PlayerPrefs.SetInt("CurrentTip", _currentTip);
			
			for (int i = 0; i < _tipsShow.Length; i++)
			{
				UnityEngine.PlayerPrefs.SetInt("TipsShow" + i, _tipsShow[i] ? 1 : 0);
			}
		}

		private void LoadCurrentTips()
		{
			InitTips();

			// A missing key or a stored -1 leaves the fresh state from InitTips: slot 0 selected
			// and nothing unlocked.
			if (UnityEngine.PlayerPrefs.HasKey("CurrentTip") && UnityEngine.PlayerPrefs.GetInt("CurrentTip") != -1)
			{
				_currentTip = UnityEngine.PlayerPrefs.GetInt("CurrentTip");

				for (int i = 0; i < _tipsShow.Length; i++)
				{
					_tipsShow[i] = UnityEngine.PlayerPrefs.GetInt("TipsShow" + i) == 1;
				}
			}
		}

		public override void Listen()
		{
			_listened = true;

			_view.Listen(OnGetTip, OnClose, OnNoInet, OnPreviousTip, OnNextTip);

			// State is reloaded on every Listen, so progress saved by OnClose survives closing and
			// reopening the screen.
			LoadCurrentTips();
			RefreshLabel();

			// The view reset and the open event happen only when the room index differs from the
			// one seen last time.
			if (_level == _roomController.CurrentRoomIndex) return;
			_level = _roomController.CurrentRoomIndex;

			_view.Reset();
			
			AppmetricaSendAction(-1);
		}

		private void InitTips()
		{
			_currentTip = 0;
			_tipsShow = new bool[4];
			_tipsShow.Initialize();
		}

		private void OnClose()
		{
			SaveCurrentTips();
			_view.ShowNoInet(false);
			_view.ShowVideoLoading(false);
			_transitions.Game.Fire();
		}

		private void OnNoInet()
		{
			_view.ShowNoInet(false);
		}

		public override void Unlisten()
		{
			UnityEngine.Debug.Log("[Ux.Tips] Unlisten");
			_listened = false;

			base.Unlisten();
		}

		private void OnGetTip()
		{
			D.Log("Get Tip");

			// The event is sent when the video is requested, not when it finishes.
			AppmetricaSendAction(_currentTip);

			_view.ShowVideoLoading(true);
			_adSdk.Show(Advertise.Video, ResolveVideo);
			_adSdk.Preload(Advertise.Video);
		}

		private void AppmetricaSendAction(int number)
		{
			string eventParametrs;

			switch (number)
			{
				case 0:
				case 1:
				case 2:
				case 3:
					// Arguments 0 to 3 select this form, but the tip number written comes from
					// _currentTip plus one. Example: room index 4 with _currentTip 1 gives
					// {"Level_number":{"005":{"video":"2"}}}, since d3 pads the one-based room
					// number to three digits.
					eventParametrs = "{\"Level_number\":{\"" + (_roomController.CurrentRoomIndex + 1).ToString("d3") + "\":{\"video\":\"" + (_currentTip + 1) + "\"}}}";
					break;
				// Any other argument, such as the -1 from Listen, reports the screen opening.
				// Example: room index 4 gives {"Level_number":{"005":"open"}}.
				default:
					eventParametrs = "{\"Level_number\":{\"" + (_roomController.CurrentRoomIndex + 1).ToString("d3") + "\":\"open\"}}";
					break;
			}
			
			Extra.Acme.AppMetrica.SendEventJson(Extra.Acme.AppMetrica.AppMetricaEvents.Tips, eventParametrs);
			UnityEngine.Debug.Log("!!!!SEND EVEND!!!!");
			UnityEngine.Debug.Log(Extra.Acme.AppMetrica.AppMetricaEvents.Tips + "," + eventParametrs); 
		}

		private void ResolveVideo(AdvertiseResult result)
		{
			// The loading indicator is hidden first, whatever the result.
			_view.ShowVideoLoading(false);

			switch (result)
			{
					case AdvertiseResult.Processed:
						D.Log("Show Tip");
						// Slot 3 holds no hint: a watched video there skips the level instead of
						// unlocking the slot.
						if (_currentTip == 3)
						{
							OnSkip();
						}
						else
						{
						_tipsShow[_currentTip] = true;
						OnShowTip();
						RefreshLabel();
						}


					break;
				case AdvertiseResult.NoInternet:
						D.Log("NO INTERNET!!!");
						_view.ShowNoInet(true);
				break;
				case AdvertiseResult.NotReady:
				case AdvertiseResult.Error:
				case AdvertiseResult.Skipped:
				
					// A failed, skipped or unready video only preloads another one, and the slot
					// stays locked.
					_adSdk.Preload(Advertise.Video);	
					
					break;
				default:
					throw new ArgumentOutOfRangeException("result", result, null);
			}
		}

		private void OnSkip()
		{
			_transitions.Game.Fire();
			_roomController.CompleteLevel(false);
		}

		private void OnPreviousTip()
		{
			// Stops at slot 0. Moving back needs no unlock check, and it also hides the
			// no-internet and loading overlays.
			if (_currentTip < 1) return;
			_currentTip--;
			OnShowTip();
			RefreshLabel();
			
			_view.ShowNoInet(false);
			_view.ShowVideoLoading(false);
		}

		private void OnNextTip()
		{
			// Moving forward needs the current slot unlocked and stops at slot 3. Example: at slot
			// 1 with flags true, true, false, false, it moves to slot 2, which is locked, so the
			// get-tip button is shown.
			if (_currentTip == 3) return;
			if (!_tipsShow[_currentTip]) return;
			_currentTip++;

			if (_tipsShow[_currentTip])
			{
				OnShowTip();
			}
			else
			{
				D.Log("Current Tip=", _currentTip);
				// A locked slot 3 offers the skip-level action instead of the get-tip button.
				if (_currentTip == 3)
				{
					_view.ShowSkipLevel(_localization.Get("Tips", "SkipLevel"));
				}
				else
				{
					_view.ShowGetTip();
				}
			}

			RefreshLabel();
		}

		private void RefreshLabel()
		{
			_view.SetTipNumber(_localization.Get("Tips", "Get"), _currentTip, _tipsShow);
			// At slot 2 the next button is labelled as skip, because the slot after it is the
			// skip-level slot.
			if (_currentTip == 2)
			{
				_view.SetLabelNextTip(_localization.Get("Tips", "SkipLevel"));
			}
			else
			{
				_view.SetLabelNextTip(_localization.Get("Tips", "Next"));
			}
		}

		private void OnShowTip()
		{
			D.Log("Подсказка", _roomController.GetLeveName + "_" + (_currentTip + 1));

			// The hint key is the level name plus the one-based slot, so slot 0 uses suffix _1.
			// Text equal to TipPicture is shown as an image whose index is the room index minus
			// 10, so room 12 shows image 2.
			if (_localization.Get("Hint", _roomController.GetLeveName + "_" + (_currentTip + 1)) == "TipPicture")
			{
				D.Log("picture=", _roomController.CurrentRoomIndex - 10);
				 _view.ShowPictureTip(_roomController.CurrentRoomIndex - 10);
			}
			else
			{
				_view.ShowTip(_localization.Get("Hint", _roomController.GetLeveName + "_" + (_currentTip + 1)));
			}
		}

		[System.Serializable]
		public class Transitions
		{
			public OpenSignal<Game> Game;

			[Inject]
			public Transitions(WindowManager window)
			{
				Game = window.Window<Game>();
			}
		}
	}
}
