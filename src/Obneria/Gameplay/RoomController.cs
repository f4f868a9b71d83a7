/*
 * Runs the level lifecycle: loading a room prefab by index, tracking progress and timing, sending
 * analytics and scheduling a reminder notification. LoadLevel tears down the previous room, which
 * fires the end signals, and empties the inventory. It then instantiates the new room through
 * RoomFactory, hands it the shared RoomBackground with CompleteLevel as its end callback, and
 * fades in. When the room reports its end, CompleteLevel records the result, may show a fullscreen
 * ad, advances LevelsController and fades out to the map. The highest reached index is kept in
 * PlayerPrefs.
 */
using System;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Extra.Acme.Gui.Signals;
using Extra.Backpack.Controllers;
using Extra.AudioManagers;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Gameplay.Levels;
using Obneria.Gameplay.Widgets;
using Obneria.Settings;
using Obneria.Ui.Components;
using Obneria.Ux.Map;
using Obneria.Ux.Map.Widgets;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Obneria.Gameplay {
  public class RoomController : MonoBehaviour {
    /// <summary>
    /// Resolves the menu and map window-open signals once, at construction; CompleteLevel fires Map
    /// after its fade-out.
    /// </summary>
    public class Transitions {
      public readonly OpenSignal<Ux.Menu> Menu;
      public readonly OpenSignal<MapUx> Map;

      [Inject]
      public Transitions(Extra.Acme.Gui.Controllers.WindowManager window) {
        Menu = window.Window<Ux.Menu>();
        Map  = window.Window<MapUx>();
      }
    }
    
    [ContextMenu("Clear Prefs Save")]
    void ClearPrefs() {
      PlayerPrefs.DeleteAll();
    }

    [SerializeField] AudioClip _levelSwapSound;
    [SerializeField] AudioClip _korridor;
    [SerializeField] AudioClip _doorClosed;
    [SerializeField] private Fade _fade;

    [SerializeField] bool _debug;
    /// <summary>
    /// With _debug on, injection sets the current index one below this value, so the first
    /// GetNextLevel loads exactly this room.
    /// </summary>
    [SerializeField] int _startRoom;

    public RoomScene CurrentRoom { get; private set; }

    private RoomsData _roomsData;

    /// <summary>
    /// Counts FixedUpdate steps, not seconds, and is reset to 0 by each LoadLevel.
    /// </summary>
    [HideInInspector] public int TimeInLevel;

    public const string MaxLevelKey = "maxOpenedLevel";

    /// <summary>
    /// Highest room index reached, persisted in PlayerPrefs; LoadLevel can only raise it.
    /// </summary>
    public int MaxLevel {
      get { return PlayerPrefs.GetInt(MaxLevelKey); }
      private set { PlayerPrefs.SetInt(MaxLevelKey, value); }  
    }

    private Transitions _transitions;
    private StackContainer _inventory;
    private AudioPlayer _audioPlayer;

    private RoomFactory _factory;
    private RoomBackground _background;

    private Signals.QuestSignal.LevelStart _levelStart;
    private Signals.QuestSignal.LevelEnd _levelEnd;
    [Inject] private Extra.Cola.Signals.Signals.OnLocationSwapBegin _locationSwapBegin;
    
    private PaidAdvertise _advertiseController;
    
    private Acme.LocalNotification.LocalNotificationsManager _localNotificationsManager;

    private int _currentRoomIndex;

    private bool _isStudyRoom;

    private int _ordinaryRoom;

    private string _levelName;

    [Inject]
    public void InjectDependencies(Transitions transitions, RoomFactory factory, Signals.QuestSignal.LevelEnd levelEnd,
      Signals.QuestSignal.LevelStart levelStart, StackContainer inventory, PaidAdvertise advertiseController, AudioPlayer audioPlayer, RoomsData roomsData, Acme.LocalNotification.LocalNotificationsManager localNotificationsManager, LevelsController levelsController) {
      _levelsController = levelsController;
      _advertiseController = advertiseController;
      _factory = factory;
      _transitions = transitions;
      _inventory = inventory;
      _levelStart = levelStart;
      _levelEnd = levelEnd;
      _audioPlayer = audioPlayer;
      _background = GetComponentInChildren<RoomBackground>();
      _roomsData = roomsData;
      _localNotificationsManager = localNotificationsManager;
      
      if(!PlayerPrefs.HasKey(MaxLevelKey))
        MaxLevel = 0;

      if (_debug) {
        _currentRoomIndex = _startRoom - 1;
      }
    }

    private LevelsController _levelsController;

    /// <summary>
    /// Advances the index and loads that room; RestartLevel decrements first, so the same room is
    /// reloaded.
    /// </summary>
    public void GetNextLevel() {
      _currentRoomIndex++;
      LoadLevel(_currentRoomIndex);
    }
    
    double _levelTime;
    
    DateTime localTime;
    
    /// <summary>
    /// The reminder and ad preloads run first. The previous room is destroyed and the inventory
    /// emptied before the new room is created, and MaxLevel is updated last.
    /// </summary>
    public void LoadLevel(int index) {
      SendPushLevel(index);
      ClearCurrentTips();
      // The fullscreen ad is preloaded only when the completion counter is a multiple of 3, which
      // includes 0 before any level is finished.
      if(NeedShowAdv()) {
         D.Plain("Preload FullScreen").Blue.Bold.Log();
         _advertiseController.Preload(Advertise.FULLSCREEN);
      }
      _advertiseController.Preload(Advertise.WATCH);

      //send metrica
      
      Extra.Acme.ActionList.Instance._listTrueAction.Clear();
      Extra.Acme.ActionList.Instance._listTrueAction.Add("000");
      
      // Zero-padded to three digits: index 6 gives "007". This uses the raw index, while the event
      // below uses the LevelsController number.
      Extra.Acme.ActionList.Instance._numberlevel = (index+1).ToString("d3");
      localTime = DateTime.Now;
      
      var levelNumber = _levelsController.GetLevelNumber(index) + 1;
      // For level number 7 this produces {"Level_number":"007"}.
      string startLevelJson = 
        "{" +
        "\"Level_number\":" + 
        "\"" + (levelNumber).ToString("d3") + "\"" +
        "}";
      Extra.Acme.AppMetrica.SendEventJson(Extra.Acme.AppMetrica.AppMetricaEvents.StartLevel, startLevelJson);
      D.Plain("GAME.level.start -- { \"" + (levelNumber).ToString("d3") + "\"}").Red.Log();

      DestroyCurrentLevel();
      _inventory.RemoveAll();

      RoomScene room = _roomsData.GetLevel(index);
      _isStudyRoom = _roomsData.IsStudyRoom;
      _ordinaryRoom = _roomsData.OrdinaryRoom;
      GetBackground().Korridor.gameObject.SetActive(false);
      TimeInLevel = 0;
      CurrentRoom = _factory.Create(room);
      CurrentRoom.Load(_background, CompleteLevel);
      D.Log("name=", room.name);
      _levelName = room.name;
      _levelStart.Fire();
      // Stored only after the room is loaded; CompleteLevel and GetNextLevel work from this value.
      _currentRoomIndex = index;
      _fade.FadeIn(delegate { });

      if (_currentRoomIndex <= MaxLevel)
        return;
      
      MaxLevel = _currentRoomIndex;
    }
 
    void ClearCurrentTips()
    {
      PlayerPrefs.SetInt("CurrentTip", -1);
    }

    /// <summary>
    /// Passes the delay in seconds until 17:00 of the next day, i.e. time left to midnight plus 17
    /// hours; at 10:30:00 that is 13.5 h + 17 h = 109800 s.
    /// </summary>
    public void SendPushLevel(int index)
    {
      TimeSpan timeBefor;
      TimeSpan reminderTime = new TimeSpan(17, 0, 0);
      TimeSpan timeMid = new TimeSpan(24, 0, 0);
      TimeSpan timeNow = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, (DateTime.Now).Second);
      timeBefor = (timeMid - timeNow) + reminderTime;
      _localNotificationsManager.Level1_SendNotification((long)timeBefor.TotalSeconds);
      D.Log("-------------Послали Пуш!--------");
    }
    
    public void LoadCurrentLevel() {
      LoadLevel(_currentRoomIndex);
    }

    /// <summary>
    /// Destroys the room object directly, without the end signals DestroyCurrentLevel fires and
    /// without changing the index.
    /// </summary>
    public void ResetRoom() {
      if (CurrentRoom != null && CurrentRoom.gameObject != null) {
        Destroy(CurrentRoom.gameObject);
      }
    }

    private void DestroyCurrentLevel() {
      _levelEnd.Fire();
      _locationSwapBegin.Fire();
      if (CurrentRoom != null) {
        Destroy(CurrentRoom.gameObject);
      }
    }

    public int CurrentRoomIndex {
      get { return _currentRoomIndex; }
    }

    /// <summary>
    /// Decrementing before the fade-out lets GetNextLevel reload the same index.
    /// </summary>
    public void RestartLevel() {
      _currentRoomIndex--;
      _fade.FadeOut(GetNextLevel);
    }
    
    private int _levelCounter = 0;

    /// <summary>
    /// RoomScene.EndLevel calls this with true; false records a skipped level, which never shows
    /// the fullscreen ad. The counter counts both kinds, so the ad check sees every third
    /// completion of either kind.
    /// </summary>
    public void CompleteLevel(bool showAdv) {
      _levelCounter++;
      D.Log("Complete leve", _currentRoomIndex);
      if (showAdv) {
        LevelsCheck.SetNormalComplete(_currentRoomIndex);
      } else {
        LevelsCheck.SetSkipComplete(_currentRoomIndex);
      }

      if (NeedShowAdv() && showAdv) {
        D.Plain("Show FullScreen").Blue.Bold.Log();
        _advertiseController.Show(Advertise.FULLSCREEN, x => { });
      }

      // Whole seconds since LoadLevel stamped localTime, e.g. 47.3 s rounds to 47.
      _levelTime = Math.Round(Math.Abs(localTime.Subtract(DateTime.Now).TotalSeconds), 0);

      // Truncated to tens for reporting: 47 becomes 40.
      int mapTime = (int)(_levelTime / 10) * 10;

      D.Log("time " + mapTime);

      var levelNumber = _levelsController.GetLevelNumber(_currentRoomIndex) + 1;
      // For level 7 in 47 s this produces {"Level_number":{"007":"40"}}.
      string completeLevelJson = 
        "{" +
        "\"Level_number\":" + 
        "{" +
        "\"" + (levelNumber).ToString("d3") + "\"" + ":" +
        "\"" + mapTime + "\"" +
        "}" +
        "}";
      Extra.Acme.AppMetrica.SendEventJson(Extra.Acme.AppMetrica.AppMetricaEvents.CompleteLevel, completeLevelJson);
      D.Plain("GAME.level.complete -- { \"" + levelNumber + "\"}").Red.Log();

      Acme.LocalNotification.LocalNotificationsManager.CancelLevelNotif();

      _audioPlayer.Play(_levelSwapSound);
      D.Plain("Current room=", _currentRoomIndex).Red.Log();

      // This method does not load the next room; it advances LevelsController, then fades out and
      // opens the map.
      _levelsController.NextLevel(_currentRoomIndex);

      _fade.FadeOut(_transitions.Map.Fire);
    }

    private bool NeedShowAdv() {
      return _levelCounter % 3 == 0;
    }

    /// <summary>
    /// Outside debug mode, resumes at the saved MaxLevel: LoadCurrentLevel reloads that room, while
    /// GetNextLevel would load the one after it.
    /// </summary>
    public void SetStartLevel() {
      if (!_debug) {
        _currentRoomIndex = MaxLevel;
      }
    }

    public void EnableLevel(bool state) {
      CurrentRoom.gameObject.SetActive(state);
    }

    void FixedUpdate() {
      TimeInLevel++;
    }
    
    public bool IsStudyRoom
    {
      get { return _isStudyRoom; }
    }
    
    public int IndexOrdinaryRoom
    {
      get { return _ordinaryRoom; }
    }
    
    public int GetAmountOrdinary
    {
      get
      {
        return _roomsData.GetAmountOrdinary();
      }
    }
    
    public int GetLastLevel
    {
      get { return _roomsData.GetLastLevel(); }
    }
    
    public string GetLeveName
    {
      get { return _levelName; }
    }
    
    public RoomBackground GetBackground()
    {
      return _background;
    }

    public void PlaySoundKorridor()
    {
      _audioPlayer.Play(_korridor);
    }
    
    public void PlaySoundDoorClosed()
    {
      _audioPlayer.Play(_doorClosed);
    }
  }
}
