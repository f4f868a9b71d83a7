/*
 * Tests the level map through the game's UI. MapScene boots a player with help turned off,
 * finishes the first room and waits until the map is shown. It offers helpers to walk the man to a
 * map slot and to read a label's text, an object's presence or a sprite's alpha by object name.
 * Tests build on these steps: finishing more rooms, walking to a slot with a paywall, paying
 * teeth, moving a stored paywall start time back and restarting, taking the stairs between maps,
 * and the tooth panel's video and store buttons. Every log line written while an instance is alive
 * is collected in Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Market;
using Play;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Obneria.Tests
{
    /// <summary>The map view as the host builds it from its prefab; a new player who finished the first room.</summary>
    public abstract class MapScene : Scene
    {
        /// <summary>
        /// Filled from construction until Dispose with every line passed to Debug.Logged.
        /// </summary>
        protected readonly List<string> Log = new List<string>();

        protected MapScene() => Debug.Logged += Log.Add;

        public override void Dispose()
        {
            // Unsubscribed before the base teardown so later log lines do not pile up in a
            // disposed test's list.
            Debug.Logged -= Log.Add;
            base.Dispose();
        }

        /// <summary>Boots a new player (tutorials off) who finishes the first room and comes to the map.</summary>
        protected void ToMap(Action<Host> setup = null)
        {
            // Three frames after boot let the first room come up before it is ended.
            Start(setup);
            Game.Frames(3);
            EndRoom();
        }

        protected void Start(Action<Host> setup = null) => Boot(game =>
        {
            // Written inside the boot action before the caller's setup runs, so a setup can still
            // change it.
            PlayerPrefs.SetInt("ShowHelp", 0);
            setup?.Invoke(game);
        });

        /// <summary>The second room played from the map, then the man walks to the paywalled third.</summary>
        protected void AtPaywall()
        {
            // Slots are numbered from zero, so slot 1 is the second room. After it ends, the man
            // walks to slot 2, where the first paywall stands.
            ToMap();
            Walk(1);
            Click("_startLevelButtons0");
            EndRoom();
            Walk(2);
        }

        /// <summary>
        /// The first entry of the level map's paywall list, read through private fields. Setups
        /// passed to ToMap change it during boot, before the map reads it.
        /// </summary>
        protected static LevelsMap.PaywallSettings Paywall(Host game) => Get<List<LevelsMap.PaywallSettings>>(Get<LevelsMap>(game.Settings, "_levelsMap"), "_paywalls")[0];

        /// <summary>The room's exit: the level ends and the map comes after the fade.</summary>
        protected void EndRoom()
        {
            Game.Rooms.CurrentRoom.EndLevel();
            // Forty frames cover the fade from the room to the map.
            Game.Frames(40);
        }

        protected void Walk(int slot)
        {
            Click("_warShadow" + slot);
            // A hundred frames for the walk; callers assume the man has arrived when this returns.
            Game.Frames(100);
        }

        /// <summary>
        /// Text and Alpha expect the object to exist; Shown is the check to use when it may be
        /// absent.
        /// </summary>
        protected static string Text(string name) => Host.Find(name).GetComponent<UILabel>().text;
        protected static bool Shown(string name) => Host.Find(name) != null;
        protected static float Alpha(string name) => Host.Find(name).GetComponent<UISprite>().alpha;
    }

    public class MapTests : MapScene
    {
        [Fact]
        public void FinishingTheFirstRoomShowsTheMapWithProgress()
        {
            ToMap();
            Assert.Equal("MapUi", Windows.Last());
            // The first room pays 11 teeth.
            Assert.Equal("11", Text("_amountGoldenTooths"));
            // Slot alphas tell progress: 0.01 for a finished slot, 0.1 for the next playable one
            // and 1 for one still covered.
            Assert.Equal(0.01f, Alpha("_warShadow0"));
            Assert.False(Shown("_completed0"));
            Assert.Equal(0.1f, Alpha("_warShadow1"));
            Assert.True(Shown("_nextLevel1"));
            Assert.Equal(1f, Alpha("_warShadow2"));
            Assert.True(Shown("_present1") && !Shown("_present0"));
            Assert.Equal("1", Text("_quantityFinishedAchievments"));
            Assert.True(Shown("_achiv1") && !Shown("_achiv0"));
            Assert.False(Shown("_startPanel") || Shown("_toothPanel") || Shown("_errorBuyPanel") || Shown("_stairsPanel"));
            // With no panel open, none of the panel buttons can be clicked.
            Assert.All(new[] { "_stairsButton", "_closeStairsButton", "_startLevelButtons0", "_startLevelButtons1", "_startLevelButtons2",
                "_closeStartLevel", "_showVideo", "_visitShop", "_closeToothPanel" }, button => Assert.False(Game.Click(button), button));
            Assert.Equal(0, PlayerPrefs.GetInt("manpos", -1));
        }

        [Fact]
        public void TappingALevelWalksTheManThereAndOpensItsStartPanel()
        {
            ToMap();
            // Slot 2 is still covered, so tapping it opens no start panel and "manpos" stays 0.
            Walk(2);
            Assert.False(Shown("_startPanel"));
            Assert.Equal(0, PlayerPrefs.GetInt("manpos"));

            // Five frames into the walk to slot 1, the man is given a new target and must end on
            // slot 0 instead.
            Click("_warShadow1");
            Game.Frames(5);
            Assert.False(Shown("_startPanel"));
            Walk(0); // a new target mid-walk: the man turns back
            Assert.Equal("Level 1", Text("_levelName"));
            Assert.Equal("0", Text("_awardText"));
            Assert.Equal(Host.Find("_warShadow0").transform.position, Host.Find("_man").transform.position);
            Click("_closeStartLevel");
            Assert.False(Shown("_startPanel"));

            // Slot 1 is "Level 2", worth 2 teeth, with one of two difficulty stars lit and the
            // play button shown.
            Walk(1);
            Assert.Equal("Level 2", Text("_levelName"));
            Assert.Equal("2", Text("_awardText"));
            Assert.True(Shown("_difficultyStarsOn0") && !Shown("_difficultyStarsOff0") && !Shown("_difficultyStarsOn1") && Shown("_difficultyStarsOff1"));
            Assert.True(Shown("_startLevelButtons0") && !Shown("_startLevelButtons1"));
            Assert.Equal(1, PlayerPrefs.GetInt("manpos"));
            Assert.Equal(Host.Find("_warShadow1").transform.position, Host.Find("_man").transform.position);
        }

        [Fact]
        public void PlayStartsTheChosenRoomAndANewPlayersMapStartsTheFirst()
        {
            // No room is finished here, so the map button is pressed by a new player and must
            // start the first room, "StudyRoom".
            Start();
            Click("_map");
            Assert.Equal(new[] { "Menu", "Game" }, Windows);
            Assert.Equal("StudyRoom(Clone)", Game.Rooms.CurrentRoom.name);

            EndRoom();
            Walk(1);
            Click("_startLevelButtons0");
            Assert.Equal("Game", Windows.Last());
            Assert.Equal("Room1(Clone)", Game.Rooms.CurrentRoom.name);
        }

        [Fact]
        public void StairsLeadToTheNextMapAndBack()
        {
            // With the paywall list emptied during boot, slots 1 and 2 can be played in turn.
            ToMap(game => Get<List<LevelsMap.PaywallSettings>>(Get<LevelsMap>(game.Settings, "_levelsMap"), "_paywalls").Clear());
            foreach (var level in new[] { 1, 2 })
            {
                Walk(level);
                Click("_startLevelButtons0");
                EndRoom();
            }
            Walk(3);
            Assert.True(Shown("_stairsPanel") && !Shown("_startPanel"));
            Click("_closeStairsButton");
            Assert.False(Shown("_stairsPanel"));

            // Taking the stairs from slot 3 leads to map 1 with the man on its slot 0. After a
            // restart he is still on map 1, where slot 1 is "Level 4".
            Walk(3);
            TakeStairs(1, "_warShadow0");
            Assert.Equal(0.01f, Alpha("_warShadow0"));
            Assert.True(Shown("_nextLevel1"));
            Restart();
            Assert.Equal("Map1(Clone)", Host.Find("_man").transform.parent.name);
            Walk(1);
            Assert.Equal("Level 4", Text("_levelName"));

            Click("_closeStartLevel");
            // Going back, the man lands on map 0's slot 3.
            Walk(0);
            TakeStairs(0, "_warShadow3");
        }

        /// <summary>Go on the stairs panel: the map saved and on screen, the man on its stairs slot.</summary>
        void TakeStairs(int map, string slot)
        {
            // Ten frames let the map switch before checking the saved "currentMap" and that the
            // man is parented to the new map's instance.
            Click("_stairsButton");
            Game.Frames(10);
            Assert.Equal(map, PlayerPrefs.GetInt("currentMap"));
            Assert.Equal($"Map{map}(Clone)", Host.Find("_man").transform.parent.name);
            Assert.Equal(Host.Find(slot).transform.position, Host.Find("_man").transform.position);
        }

        [Fact]
        public void PaidTeethStartTheWaitAndTheLevelOpensWhenItEnds()
        {
            AtPaywall();
            Assert.True(Shown("_startLevelButtons1") && !Shown("_startLevelButtons0") && !Shown("_timePanel") && Shown("_locksForPaywall0"));
            // The price of 5 is not shown in red because the player can pay it.
            Assert.Equal("5", Text("_paywallAmountTooths0"));
            Assert.NotEqual(Color.red, Host.Find("_paywallAmountTooths0").GetComponent<UILabel>().color);

            Click("_startLevelButtons1");
            Game.Frames(2);
            // The player had 11 teeth from the first room plus 2 from the second, 13 in all;
            // paying 5 leaves 8.
            Assert.Equal("8", Text("_amountGoldenTooths"));
            Assert.True(Shown("_startLevelButtons2") && Shown("_timePanel") && !Shown("_startLevelButtons1"));
            // A fresh wait of 60 minutes, allowing one second to pass before the label is read.
            Assert.Matches("^(60 : 00|59 : [0-5][0-9])$", Text("_timeToOpenLevel"));

            var data = Resolve<Acme.DataService.Interfaces.IDataService>(); // an hour later
            var levels = data.GetObject<Obneria.Gameplay.Levels.GameLevels>("levels");
            // Moving the stored start time back an hour and restarting makes the reloaded map
            // treat the wait as over.
            levels.Paywalls[2].StartTime -= TimeSpan.TicksPerHour;
            data.SetObject("levels", levels);
            Restart();
            Walk(2);
            Assert.True(Shown("_startLevelButtons0") && !Shown("_startLevelButtons2") && !Shown("_timePanel") && !Shown("_locksForPaywall0"));
            Click("_startLevelButtons0");
            Assert.Equal("Room2(Clone)", Game.Rooms.CurrentRoom.name);
        }

        [Fact]
        public void TooFewTeethPayNothing()
        {
            // The paywall is moved to slot 1 at a price of 12, above the player's 11 teeth.
            ToMap(game => { Paywall(game).Level = 1; Paywall(game).PriceInSilver.Amount = 12; });
            Walk(1);
            Assert.Equal(Color.red, Host.Find("_paywallAmountTooths0").GetComponent<UILabel>().color);
            Click("_startLevelButtons1");
            Assert.Equal("11", Text("_amountGoldenTooths"));
            Assert.True(Shown("_startLevelButtons1") && !Shown("_timePanel"));
        }

        [Fact]
        public void AWatchedVideoCutsTheWaitByHalfAnHour()
        {
            AtPaywall();
            Click("_startLevelButtons1");
            // The wait button starts a video; three frames later half an hour is gone from the 60
            // minutes.
            Click("_startLevelButtons2");
            Assert.Equal("Loading...", Text("_textOnButtonSkipVideo"));
            Game.Frames(3);
            Assert.Matches("^(30 : 00|29 : [0-5][0-9])$", Text("_timeToOpenLevel"));
            // A second video ends the rest of the wait. The teeth stay at 8, so neither video cost
            // any.
            Click("_startLevelButtons2");
            Game.Frames(3);
            Assert.True(Shown("_startLevelButtons0") && !Shown("_timePanel") && !Shown("_locksForPaywall0"));
            Assert.Equal("8", Text("_amountGoldenTooths"));
        }

        [Fact]
        public void ToothPanelGivesTeethForAVideoAndShowsTheStoresAnswer()
        {
            ToMap();
            Click("_leftPlus");
            Assert.True(Shown("_toothPanel"));
            Click("_showVideo");
            Assert.Equal("Loading...", Text("_textOnButtonShowVideo"));
            Game.Frames(3);
            Assert.Equal("Watch video", Text("_textOnButtonShowVideo"));
            // A watched video adds 5 teeth, 11 to 16, and both counters show it.
            Assert.Equal("16", Text("_amountGoldenTooths"));
            Assert.Equal("16", Text("_amountGolden"));

            Click("_visitShop");
            Assert.True(Shown("_errorBuyPanel"));
            // The store has not been set up, so buying shows its "NotInitialized" answer and no
            // teeth are added.
            Assert.Equal("NotInitialized", Text("_errorText"));
            Click("_errorBuyPanel");
            Assert.False(Shown("_errorBuyPanel"));
            Assert.Equal("16", Text("_amountGolden"));

            // With a paid amount of 10 set on the market, the next visit adds it: 16 becomes 26.
            MarketController.SetPaid(10);
            Click("_visitShop");
            Assert.Equal("26", Text("_amountGolden"));
            Assert.False(Shown("_errorBuyPanel"));
            Click("_closeToothPanel");
            Assert.False(Shown("_toothPanel"));
        }
    }
}
