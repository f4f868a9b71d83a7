/*
 * Drives the running game through its screens as a player would, clicking named objects and
 * advancing frames, then checks the windows that opened, the room loaded, saved PlayerPrefs and
 * the inventory. Most tests begin with Start, which boots through the base scene and hooks
 * counters onto the level start and end signals, then move between rooms with Enter. Assertions on
 * Windows depend on the base class appending every opened window in order, so Windows.Last() is
 * the screen now on top.
 */
using System;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Merchant;
using Extra.Acme.Gui.Controllers;
using Obneria.Gameplay;
using Obneria.Gameplay.Levels;
using Obneria.Signals;
using Obneria.Ui.Components;
using Obneria.Ui.Map;
using Play;
using Plugins.Extensions.NGUI.Scripts.Interaction;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Obneria.Tests
{
    public class ScreenTests : Scene
    {
        /// <summary>
        /// Running totals of LevelStart and LevelEnd signals, counted only from the moment Start
        /// attaches its listeners.
        /// </summary>
        int _starts, _ends;

        /// <summary>A new player in room 0 after the menu's auto-start.</summary>
        void Start(Action<Host> setup = null)
        {
            // Listeners attach after Boot returns but before any frame runs, so signals raised
            // during the two frames below are counted too.
            Boot(setup);
            Resolve<QuestSignal.LevelStart>().Listen(() => _starts++);
            Resolve<QuestSignal.LevelEnd>().Listen(() => _ends++);
            Game.Frames(2);
        }

        /// <summary>Another room, loaded while the game screen is open.</summary>
        RoomScene Enter(int room)
        {
            // One frame after the load lets the new room and its screen settle before the caller
            // inspects them.
            Game.Rooms.LoadLevel(room);
            Game.Frames(1);
            return Game.Rooms.CurrentRoom;
        }

        /// <summary>
        /// These read private or component state by object name. On reads the toggle's private
        /// _state field rather than the visible sprite.
        /// </summary>
        static string Text(string name) => Host.Find(name).GetComponent<UILabel>().text;
        static bool Shown(string name) => Host.Find(name) != null;
        static bool On(string toggle) => Get<bool>(Host.Find(toggle).GetComponent<ToggleButton>(), "_state");
        static AudioSource Music => Host.Find("MusicPlayer").GetComponent<AudioSource>();
        /// <summary>
        /// A key that was never saved reads as 1, so an asserted 0 shows the volume really was
        /// stored.
        /// </summary>
        static float Volume(string key) => PlayerPrefs.GetFloat(key, 1);
        int Teeth => Resolve<MerchantInventory>().Count("silver_tooths");
        LevelStates State(int level) => Resolve<LevelsController>().GetLevelState(level);

        [Fact]
        public void MenuContinuesFromTheFurthestRoomAndSendsAReturningPlayerToTheMap()
        {
            Start();
            // Room 2 becomes the furthest room reached, which is why the menu below offers
            // CONTINUE and Play returns to Room2.
            Enter(2);
            Click("_pause");
            Click("_menu");
            Assert.Equal("Menu", Windows.Last());
            Assert.Equal("CONTINUE", Text("_textStartGame"));
            Click("_play");
            Assert.Equal("Game", Windows.Last());
            Assert.Equal("Room2(Clone)", Game.Rooms.CurrentRoom.name);

            // Finishing room 0 and restarting counts a second game. With the save showing earlier
            // play, only the map opens on boot.
            Enter(0).EndLevel();
            // Forty frames give the end-of-level transition time to finish before the restart.
            Game.Frames(40);
            Restart();
            Game.Frames(3);
            Assert.Equal(new[] { "MapUi" }, Windows);
            Assert.Equal(2, PlayerPrefs.GetInt("CountOfGames"));
            Assert.Equal(11, Teeth);
        }

        [Fact]
        public void LevelListOpensReachedRoomsOnlyAndRebuildsUnreadableMarks()
        {
            // The saved marks hold an unreadable second entry. The setup runs before boot, so the
            // game reads it while starting.
            Start(game => PlayerPrefs.SetString("LevelsCheck", "2,x"));
            Enter(1);
            Click("_pause");
            Click("_menu");
            Click("_levels");
            Assert.Equal("Levels", Windows.Last());
            var buttons = Get<LevelButton[]>(Host.Find("Levels(Clone)").GetComponent<Ui.Levels>(), "_levels");
            // One button per level. Labels are one-based and three digits wide, so index 1 shows
            // "002".
            Assert.Equal(36, buttons.Length);
            Assert.Equal("002", Get<UILabel>(buttons[1], "_label").text);
            Assert.True(Get<GameObject>(buttons[2], "_disabled").activeSelf);
            Assert.True(Get<GameObject>(buttons[1], "_check").activeSelf);
            Assert.False(Get<GameObject>(buttons[2], "_check").activeSelf);
            // After the rebuild the unreadable entry reads 2, matching the check shown on button 1
            // for the reached room 1.
            Assert.StartsWith("2,2,0,", PlayerPrefs.GetString("LevelsCheck"));

            // Button 2 is past the furthest room, so clicking it leaves the Levels window open;
            // button 1 loads Room1.
            UICamera.Click(buttons[2].gameObject);
            Game.Frames(1);
            Assert.Equal("Levels", Windows.Last());
            UICamera.Click(buttons[1].gameObject);
            Game.Frames(1);
            Assert.Equal("Game", Windows.Last());
            Assert.Equal("Room1(Clone)", Game.Rooms.CurrentRoom.name);
        }

        [Fact]
        public void RoomShowsItsNumberAndTheButtonsItAllows()
        {
            Start();
            Assert.Equal("StudyRoom(Clone)", Game.Rooms.CurrentRoom.name);
            Assert.False(Shown("_pause"));
            Assert.False(Shown("_tips"));
            var study = Game.Rooms.CurrentRoom;

            // A stale tip index is stored first so the test can see that loading a room resets it
            // to -1.
            PlayerPrefs.SetInt("CurrentTip", 2);
            var room = Enter(1);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not detect.
            Assert.True(study == null);
            Assert.Equal("GameRoom", room.transform.parent.name);
            Assert.Equal("Level 002", Text("_levelName"));
            Assert.True(Shown("_pause") && Shown("_tips"));
            Assert.Equal(1, PlayerPrefs.GetInt("maxOpenedLevel"));
            Assert.Equal(-1, PlayerPrefs.GetInt("CurrentTip"));
            Assert.Equal((2, 2), (_starts, _ends));
        }

        [Fact]
        public void FinishingARoomMarksItPaysOnceAndShowsTheMap()
        {
            Start();
            var room = Game.Rooms.CurrentRoom;
            // The second EndLevel must not pay again; one finish gives the same 11 teeth that test
            // 203 expects.
            room.EndLevel();
            room.EndLevel();
            Game.Frames(40);
            Assert.Equal("MapUi", Windows.Last());
            Assert.Equal(11, Teeth);
            Assert.Equal(2, LevelsCheck.LoadLevelsCheck()[0]);
            Assert.Equal(LevelStates.Current, State(0));
            Assert.Equal(LevelStates.ReadyToPlay, State(1));
        }

        [Fact]
        public void PauseOverlaysTheRoomAndResumeKeepsIt()
        {
            Start();
            var room = Enter(1);
            Click("_pause");
            Assert.Equal("Pause", Windows.Last());
            // A room that has a next room offers "Skip level"; the last room shows "Last level"
            // instead (see the skip test).
            Assert.Equal("Skip level", Text("_skipText"));
            Assert.True(On("_music") && On("_sound"));
            Click("_back");
            Assert.Equal("Game", Windows.Last());
            // Resume keeps the same room instance, and no extra LevelStart fires.
            Assert.Same(room, Game.Rooms.CurrentRoom);
            Assert.Equal(2, _starts);
        }

        [Fact]
        public void RestartBuildsAFreshCopyOfTheRoom()
        {
            Start();
            var room = Enter(1);
            PlayerPrefs.SetInt("CurrentTip", 1);
            Click("_pause");
            // Restart destroys the room and builds a new one with the same index. That adds one
            // more start and one more end, giving (3, 3).
            Click("_restart");
            Assert.Equal("Game", Windows.Last());
            Game.Frames(40);
            Assert.True(room == null);
            Assert.Equal("Room1(Clone)", Game.Rooms.CurrentRoom.name);
            Assert.Equal(1, Game.Rooms.CurrentRoomIndex);
            Assert.Equal(-1, PlayerPrefs.GetInt("CurrentTip"));
            Assert.Equal((3, 3), (_starts, _ends));
        }

        [Fact]
        public void SkipByVideoCountsTheRoomSkippedOnlyWhenTheVideoWasWatched()
        {
            Start();
            // The skip button is tried first on the last room, where it only labels itself and
            // leaves Pause open.
            Enter(Get<Settings.RoomsData>(Game.Settings, "_roomsData").GetLastLevel());
            Click("_pause");
            Assert.Equal("Last level", Text("_skipText"));
            Click("_skip");
            Game.Frames(40);
            Assert.Equal("Pause", Windows.Last());
            Click("_back");

            Enter(1);
            Click("_pause");
            // A failed video reports its reason on the skip button one frame later, and the room
            // is not skipped.
            PaidAdvertise.SetOutcome(Advertise.Video, AdvertiseResult.NoInternet);
            Click("_skip");
            Game.Frames(1);
            Assert.Equal("No internet connection", Text("_skipText"));
            Game.Frames(40);
            Assert.Equal("Pause", Windows.Last());
            // Clearing the forced outcome lets the video succeed, so this skip goes through.
            PaidAdvertise.SetOutcome(Advertise.Video, null);
            Click("_skip");
            Game.Frames(40);
            Assert.Equal("StudyRoom(Clone)", Game.Rooms.CurrentRoom.name); // the map sends a new player to room 0
            // A skipped room is marked 1, whereas a finished room is marked 2.
            Assert.Equal(1, LevelsCheck.LoadLevelsCheck()[1]);
            Assert.Equal(12, Teeth);
        }

        [Fact]
        public void QuitToMenuDropsTheRoomWithoutEndingIt()
        {
            Start();
            var room = Enter(1);
            Click("_pause");
            Click("_menu");
            Game.Frames(5);
            Assert.Equal("Menu", Windows.Last());
            Assert.True(room == null);
            // Leaving for the menu raises no LevelEnd; the count stays at the 2 seen right after
            // Enter(1).
            Assert.Equal(2, _ends);
            Assert.Equal("PLAY", Text("_textStartGame"));
        }

        [Fact]
        public void PauseTogglesSwitchMusicAndSoundAndSaveThem()
        {
            Start();
            Enter(1);
            Click("_pause");
            Assert.True(Music.isPlaying);
            Click("_music");
            Click("_sound");
            Assert.False(Music.isPlaying);
            // Both toggles save 0 at once. The sound setting also mutes the separate AudioPlayer
            // source.
            Assert.Equal((0f, 0f), (Volume("MusicVolume"), Volume("SoundVolume")));
            Assert.Equal(0f, Host.Find("AudioPlayer").GetComponent<AudioSource>().volume);
            Click("_back");
            Click("_pause");
            // Reopening Pause reads the saved state, so both toggles come back off.
            Assert.False(On("_music") || On("_sound"));
            Click("_music");
            Assert.True(Music.isPlaying);
            Assert.Equal(1f, Volume("MusicVolume"));
        }

        [Fact]
        public void OptionsFromTheMenuTurnMusicOffAndItStaysOffAfterARestart()
        {
            Start();
            Enter(1);
            Click("_pause");
            Click("_menu");
            Click("_options");
            Assert.Equal("Options", Windows.Last());
            Assert.True(On("_music") && On("_sound"));
            Click("_music");
            Click("_sound");
            Assert.False(Music.isPlaying);
            Assert.Equal((0f, 0f), (Volume("MusicVolume"), Volume("SoundVolume")));
            Click("_back");
            Assert.Equal("Menu", Windows.Last());

            // Music stays off after the restart because the setting was saved to PlayerPrefs
            // before quitting.
            Restart();
            Game.Frames(3);
            Assert.False(Music.isPlaying);
            Click("_pause");
            Click("_menu");
            Click("_options");
            Assert.False(On("_music"));
            Click("_music");
            Assert.True(Music.isPlaying);
        }

        [Fact]
        public void MusicPlaysAnotherThemeWhenOneEnds()
        {
            // Two named clips replace the themes before the game runs. Boot is used instead of
            // Start because signal counts are not needed.
            Boot(game => Get<Extra.AudioManagers.MusicPlayer.Settings>(game.Settings, "_musicSettings").Themes =
                new[] { new AudioClip { name = "a" }, new AudioClip { name = "b" } });
            var first = Music.clip;
            Assert.True(Music.isPlaying);
            // Stopping the source simulates the end of a track; one frame later the player has
            // moved on to the other clip.
            Music.Stop();
            Game.Frames(1);
            Assert.True(Music.isPlaying);
            Assert.NotEqual(first.name, Music.clip.name);
        }

        [Fact]
        public void TipsUnlockInOrderAndKeepProgressUntilTheRoomChanges()
        {
            Start();
            Enter(1);
            Click("_tips");
            Assert.Equal("Tips", Windows.Last());
            Assert.Equal("Hint #1", Text("_getTipNumber"));
            // The arrow does not move past hint 1 until that hint has been revealed with _getTip.
            Click("_arrowRight");
            Assert.Equal("Hint #1", Text("_getTipNumber"));
            Assert.Equal("Look under the table.", Hint());
            Assert.True(Shown("_tipTextObject"));
            Click("_arrowRight");
            Assert.Equal("Hint #2", Text("_getTipNumber"));
            Click("_closeButton");
            Assert.False(Shown("Tips(Clone)"));
            // Closing saves the unlocked tip index and the reveal count, so reopening in the same
            // room resumes at hint 2.
            Assert.Equal((1, 1), (PlayerPrefs.GetInt("CurrentTip"), PlayerPrefs.GetInt("TipsShow0")));

            Click("_tips");
            Assert.Equal("Hint #2", Text("_getTipNumber"));
            Assert.Equal("The code is on the wall.", Hint());
            // Moving right and revealing again shows the third hint text.
            Click("_arrowRight");
            Assert.Equal("The last digit is under the lamp.", Hint());
            Click("_closeButton");
            // Changing room resets tip progress back to hint 1.
            Enter(2);
            Click("_tips");
            Assert.Equal("Hint #1", Text("_getTipNumber"));

            // Reveals the current hint and waits one frame for the label to update.
            string Hint()
            {
                Click("_getTip");
                Game.Frames(1);
                return Text("_tipText");
            }
        }

        [Fact]
        public void TutorialShowsHelpAndHandAndCanBeTurnedOff()
        {
            // The hand prefab is moved before boot so the later check can see it shown unshifted
            // at that position.
            Start(game => Get<HandController>(View(w => w.Game), "_hand").transform.localPosition = new Vector3(100, 200));
            Game.Frames(30);
            Assert.Equal("HelpUi", Windows.Last());
            Assert.StartsWith("Tap things in the room", Text("_helpText"));
            Assert.True(Shown("_hand"));
            // Two pointer presses, each followed by a frame, dismiss the hand.
            for (var i = 0; i < 2; i++)
            {
                EngineHost.PointerDown(Vector2.zero);
                Game.Frames(1);
                EngineHost.PointerUp(Vector2.zero);
            }
            Assert.False(Shown("_hand"));
            Resolve<Obneria.Ux.Game>().ShowHelp(60); // the next hand is unshifted on a 16:9 screen
            Assert.Equal(new Vector3(100, 200), Host.Find("_hand").transform.localPosition);

            Click("_showHelp");
            Click("_continue");
            Assert.False(Shown("HelpUi(Clone)"));
            Assert.Equal(0, PlayerPrefs.GetInt("ShowHelp"));
            // Windows is cleared so the assertion below counts only windows opened after help was
            // turned off.
            Windows.Clear();
            Enter(0);
            Game.Frames(40);
            Assert.Empty(Windows);
        }

        [Fact]
        public void UpdatePromptOpensTheStoreAddressAndReturnsToTheMenu()
        {
            Start();
            // Fires the update prompt directly, without any version check.
            Resolve<WindowManager>().Window<UpdateWindowController>().Fire();
            Game.Frames(1);
            Assert.Equal("UpdateWindow", Windows.Last());
            var log = new System.Collections.Generic.List<string>();
            // The click is observed through the single line it logs. The handler is removed before
            // asserting so later logs are not captured.
            Debug.Logged += log.Add;
            Click("_update");
            Debug.Logged -= log.Add;
            Assert.Equal("Application.OpenURL(https://redirect.appmetrica.yandex.com/serve/TRACKING_LINK_ID)", Assert.Single(log));
            Assert.Equal("UpdateWindow", Windows.Last());
            Click("_close");
            Assert.Equal("Menu", Windows.Last());
        }
    }
}
