/*
 * Runs the daily present popup: a grid of days, a present box and a collect screen. Taking the
 * day's present shows the box, and the open callback plays a Chance video; the collect screen
 * appears when the video answers or after 150 ticks without an answer. Closing, by button or by
 * the ClosePresent signal that MapUx fires, claims the prize if the collect screen is showing and
 * returns to the map.
 */
using Extra.Acme.Gui.Interfaces;
using Plugins.Extensions.Zenject.Source.Usage;
using static Obneria.Signals.QuestSignal;
using Obneria.Ui.Map.Present;
using Obneria.Ux.Map.DailyPresents;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Signals;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Localization.Controllers;
namespace Obneria.Ux.Map
{
    public class PresentPanelUx : UxManager
    {
        private readonly PresentPanelUI _view;
        private readonly Transitions _transitions;
        private readonly DailyPresent _dailyPresent;
        private readonly LocalizationManager _localizationManager;
        private readonly PaidAdvertise _adSdk;
        private readonly ClosePresent _closeWindow;
        private bool _visibleTimePresent;
        /// <summary>
        /// Ticks left before a missing video answer is treated as Closed; it is -1 once the video
        /// step has ended.
        /// </summary>
        private int _timerWaitForVideo;
        public class Transitions
        {
            public readonly OpenSignal<MapUx> Map;
            [Inject]
            public Transitions(WindowManager window)
            {
                Map = window.Window<MapUx>();
            }
        }
        public PresentPanelUx(PresentPanelUI view, Transitions transitions, DailyPresent dailyPresent, 
            LocalizationManager localizationManager,PaidAdvertise adSdk, ClosePresent closeWindow)
            : base(view)
        {
            _view = view;
            _transitions = transitions;
            _dailyPresent = dailyPresent;
            _localizationManager = localizationManager;
            _adSdk = adSdk;
            _closeWindow = closeWindow;

        }

        public override void Listen()
        {
            _view.Listen(OnOpen, OnClosePresent,Tick);
            _view.ShowPresentes(true);
            _view.ShowCollectTeeths(false,0);
            _view.ShowPresentBox(false,0);
            _closeWindow.Listen(OnClosePresent);
            OnPresent();

        }

        private void OnOpen()
        {
            _view.SetTextForPresentButton(_localizationManager.Get("Tips","Loading"));
            _adSdk.Show(Advertise.Chance,OnEndShowVideo);
            _adSdk.Preload(Advertise.Chance);
            _timerWaitForVideo = 150;

        }

        /// <summary>
        /// Whichever comes first, the ad callback or the timeout, wins, and the other sees -1 and
        /// returns. Any result, errors included, leads to the collect screen.
        /// </summary>
        private void OnEndShowVideo(AdvertiseResult result)
        {
            if(_timerWaitForVideo<0)return;
            _timerWaitForVideo = -1;
            _view.SetTextForPresentButton(_localizationManager.Get("Paywall","Open"));
            OnTakePresentAfterVideo();
        }

        /// <summary>
        /// The prize is claimed only if the collect screen is showing.
        /// </summary>
        private void OnClosePresent()
        {
            if(_view.IsShowCollect()) _dailyPresent.TakePrize();
            _visibleTimePresent = false;
            _transitions.Map.Fire();
        }
        private void OnPresent()
        {
            D.Log("OnPresent");
            _view.ShowDays(_dailyPresent.GetCurrentDay(),_dailyPresent.IsNeedTakePrize(),OnTakePresent, _localizationManager.Get("Present", "Day"),_localizationManager.Get("Present", "Take"));
            _visibleTimePresent = true;
        }

        private void OnTakePresentAfterVideo()
        {
            D.Log("on take");
            _view.ShowCollectTeeths(true, _dailyPresent.GetCurrentDay());
            // The reward is looked up for the current day, so the label and the collect screen
            // always show the same day. The label is found only once the collect button is active.
            _view.SetAmountTeeth(_localizationManager.Get("Present", "Take") + " " + _dailyPresent.GetReward(_dailyPresent.GetCurrentDay()));
            _view.ShowPresentes(false);
            _view.ShowPresentBox(false,0);
        }
        private void OnTakePresent()
        {
            _visibleTimePresent = false;
            _view.ShowPresentBox(true,_dailyPresent.GetCurrentDay());
            _view.ShowPresentes(false);
            _view.ShowCollectTeeths(false, 0);
        }
        /// <summary>
        /// Define runs before IsNeedTakePrize, so a day that has come due redraws the grid in its
        /// take state.
        /// </summary>
        private void Tick()
        {
            if(_timerWaitForVideo>0)
            {
                _timerWaitForVideo--;
                if(_timerWaitForVideo==0) OnEndShowVideo(AdvertiseResult.Closed);
            }
            
            if(!_visibleTimePresent)return;
            _view.SetTimerPresent(_dailyPresent.GetCurrentDay(), _dailyPresent.GetTimer());
            _dailyPresent.Define(); 
            if(_dailyPresent.IsNeedTakePrize())OnPresent();
        }

        /// <summary>
        /// Drops the ClosePresent subscription so the signal no longer reaches this panel after
        /// Unlisten.
        /// </summary>
        public override void Unlisten()
        {
            base.Unlisten();
            _view.Unlisten();
            _closeWindow.Unlisten(OnClosePresent);
        }
    }
}
