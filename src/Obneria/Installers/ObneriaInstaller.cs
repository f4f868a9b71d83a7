using UnityEngine;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Interfaces;
using Extra.AudioManagers;
using Extra.Acme.Gui.Factories;
using Extra.Acme.Gui.Signals;
using Extra.Cola.Controllers;
using Extra.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using Plugins.Extensions.Zenject.OptionalExtras.Signals;
using Plugins.Extensions.Zenject.Source.Install;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Gameplay;
using Obneria.Gameplay.Helpers;
using Obneria.Gameplay.Levels;
using Obneria.Puzzles.Controllers;
using Obneria.Settings;
using Obneria.Signals;
using Obneria.Ux;
using Obneria.Ux.Map;
using Obneria.Ux.Map.DailyPresents;
using Acme.Quests;
using Acme.Quests.Signals;
using Acme.Statistics;
using Acme.Statistics.Signals;

namespace Obneria.Installers
{
    public class ObneriaInstaller : MonoInstaller
    {
        [Inject] private Windows _windows;

        [SerializeField] private RoomController _roomController;
        [SerializeField] private UIRoot _interface;

        public override void InstallBindings()
        {
            InstallAchievments();
            InstallSignals();
            InstallHelpers();
            InstallViews();
            InstallUx();
            
            PlayerPrefs.SetInt("CountOfGames",PlayerPrefs.GetInt("CountOfGames",0)+1);
           
            EnterTo<Menu>();
        }

        private void InstallAchievments()
        {
            Container.DeclareSignal<StatisticsAdd>();
            Container.DeclareSignal<StatisticsIncrement>();
            Container.DeclareSignal<StatisticsEvent>();
            Container.DeclareSignal<StatisticsRefresh>();
            Container.BindInterfacesAndSelfTo<StatisticsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestManager>().AsSingle();
            Container.DeclareSignal<QuestChange>();
            Container.DeclareSignal<QuestAwake>();
            Container.DeclareSignal<QuestStart>();
            Container.DeclareSignal<QuestFinish>();
            Container.DeclareSignal<QuestDone>();
            Container.BindInterfacesAndSelfTo<QuestSignals>().AsSingle();
        }

        private void InstallSignals()
        {
            Container.BindInterfacesAndSelfTo<SignalManager>().AsSingle();
            Container.DeclareSignal<NavigationSignal.OnBack>();
            Container.DeclareSignal<QuestSignal.OpenLock>();
            Container.DeclareSignal<QuestSignal.SetPassword>();
            Container.DeclareSignal<QuestSignal.LockInitialization>();
            Container.DeclareSignal<QuestSignal.LevelEnd>();
            Container.DeclareSignal<QuestSignal.LevelStart>();
            Container.DeclareSignal<QuestSignal.GetLock>();
            Container.DeclareSignal<QuestSignal.ClosePresent>();
            Container.DeclareSignal<QuestSignal.CloseAchiv>();
            Container.DeclareSignal<QuestSignal.GetPrizeForAchiv>();
        }

        private void InstallHelpers()
        {
            Container.BindInterfacesAndSelfTo<RoomFactory>().AsSingle();
            
            Container.Bind<AudioPlayer>().FromComponentInHierarchy().AsSingle();
            Container.Bind<MusicPlayer>().FromComponentInHierarchy().AsSingle();

            Container.Bind<UIRoot>().FromInstance(_interface).AsSingle();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStackNoRoot>().AsSingle();
            Container.BindInterfacesAndSelfTo<WindowManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<InteractManager>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<InputHelper>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<InputController>()
                .AsSingle();
        }

        private void InstallViews() 
        {
            BindWindow(_windows.Menu);
            BindWindow(_windows.Game);
            BindWindow(_windows.Pause);
            BindWindow(_windows.Levels);
            BindWindow(_windows.Options);

            BindWindow(_windows.CodelockView);
            BindWindow(_windows.RingLock);
            BindWindow(_windows.DoorLock);
            BindWindow(_windows.WiresLock);
            BindWindow(_windows.CompassLock);
            BindWindow(_windows.BarleyBreakLock);
            BindWindow(_windows.BarleyBreakLock2);
            BindWindow(_windows.BarleyWithRotate);
            BindWindow(_windows.CellsLock);
            BindWindow(_windows.RotaryBoxes);
            BindWindow(_windows.LabyrinthLock);
            BindWindow(_windows.PlumberLock);
            BindWindow(_windows.BlocksLock);
            BindWindow(_windows.TwoRingsLock);
            BindWindow(_windows.TwoRingsLock2);
            BindWindow(_windows.TwoRingsLock3);
            BindWindow(_windows.MatchLock);
            BindWindow(_windows.MathLock);
            BindWindow(_windows.ConnectionLock);

            BindWindow(_windows.DominoLock);
            BindWindow(_windows.MovedCellsLock);

            BindWindow(_windows.Tips);
            BindWindow(_windows.HelpUi);
            BindWindow(_windows.MapUi);
            BindWindow(_windows.Present);
            BindWindow(_windows.Achiv);
            BindWindow(_windows.UpdateWindow);
        }

        private void InstallUx()
        {
            
            Container.BindInterfacesAndSelfTo<UpdateWindowController>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<UpdateWindowController.Transitions>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<DailyPresent>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<LevelsController>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Menu.Transitions>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Menu>()
                .AsSingle();

            Container.Bind<GameRoom>().FromComponentInHierarchy()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Game.Transitions>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Game>()
                .AsSingle();
            
            Container.BindInterfacesAndSelfTo<Ux.Levels.Transitions>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Ux.Levels>()
                .AsSingle();
            
            Container.BindInterfacesAndSelfTo<Options.Transitions>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Options>()
                .AsSingle();
            
            Container.BindInterfacesAndSelfTo<Pause.Transitions>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Pause>()
                .AsSingle();
            
            Container.BindInterfacesAndSelfTo<Tips.Transitions>()
                .AsSingle();
            Container.BindInterfacesAndSelfTo<Tips>()
                .AsSingle();

            Container.BindInterfacesAndSelfTo<Acme.LocalNotification.LocalNotificationsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<Acme.Localization.Controllers.LocalizationManager>().AsSingle();


            Container.BindInterfacesAndSelfTo<HelpUx>().AsSingle();
            Container.BindInterfacesAndSelfTo<HelpUx.Transitions>().AsSingle();
            

            Container.BindInterfacesAndSelfTo<MapUx>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapUx.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<PresentPanelUx>().AsSingle();
            Container.BindInterfacesAndSelfTo<PresentPanelUx.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<AchivUx>().AsSingle();
            Container.BindInterfacesAndSelfTo<AchivUx.Transitions>().AsSingle();
            
            
            Container.BindInterfacesAndSelfTo<DialogOpener>().AsSingle();
            Container.BindInterfacesAndSelfTo<DialogOpener.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<HelpOpener>().AsSingle();
            Container.BindInterfacesAndSelfTo<HelpOpener.Transitions>().AsSingle();



            Container.BindInterfacesAndSelfTo<CodeLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<CurbstoneLockController>().AsSingle();            
            Container.BindInterfacesAndSelfTo<RingLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<DoorLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<WiresLockController>().AsSingle();            
            Container.BindInterfacesAndSelfTo<CompassLockController>().AsSingle();            
            Container.BindInterfacesAndSelfTo<BarleyBreakLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BarleyBreakLockController2>().AsSingle();            
            Container.BindInterfacesAndSelfTo<BarleyBreakWithRotateController>().AsSingle();
            Container.BindInterfacesAndSelfTo<CellsLockController>().AsSingle();            
            Container.BindInterfacesAndSelfTo<RotaryBoxesController>().AsSingle();
            Container.BindInterfacesAndSelfTo<LabyrinthLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlumberLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BlocksLockController>().AsSingle();            
            Container.BindInterfacesAndSelfTo<TwoRingsController>().AsSingle();                        
            Container.BindInterfacesAndSelfTo<TwoRings2Controller>().AsSingle();
            Container.BindInterfacesAndSelfTo<TwoRings3Controller>().AsSingle();
            Container.BindInterfacesAndSelfTo<MatchLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<MathLockController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ConnectionLockController>().AsSingle();

            Container.BindInterfacesAndSelfTo<DominoController>().AsSingle();            
            Container.BindInterfacesAndSelfTo<MovedCellsController>().AsSingle();

            Container.BindInstance(_roomController).AsSingle();
            Container.BindInterfacesAndSelfTo<RoomController.Transitions>().AsSingle();
        }

        private void EnterTo<T>() where T : IUx
        {
            Container.Bind<IUx>().To<T>()
                .WhenInjectedInto<CodePoint<T>>();
            Container.Bind<CodePoint<T>>().To<CodePoint<T>>().AsSingle().NonLazy();
        }
        
        private void BindWindow<T>(T prefab) where T : Object
        {
            Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<WindowsViewFactory<T>>();
            Container.Bind<T>().FromFactory<WindowsViewFactory<T>>().AsSingle();
        }

        #region Helpers
        [ContextMenu("ClearPrefs")]
        public void ClearPrefs()
        {
#if UNITY_EDITOR
            PlayerPrefs.DeleteAll();
#endif
        }
        #endregion
    }
}
