using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Market;
using Obneria.Ui.Components;
using Obneria.Ui.Map;
using Play;
using Plugins.Extensions.NGUI.Scripts.Interaction;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Obneria.Tests
{
    /// <summary>The map view built as its prefab holds it; a new player who finished the first room.</summary>
    public abstract class MapScene : Scene
    {
        protected readonly List<string> Log = new List<string>();

        protected MapScene() => Debug.Logged += Log.Add;

        public override void Dispose()
        {
            Debug.Logged -= Log.Add;
            base.Dispose();
        }

        /// <summary>A map drawing: level slots in a row 200 apart, steps between neighbours, the man.</summary>
        protected static MapDrawing Drawing(int slots)
        {
            var map = EngineHost.Load<MapDrawing>(EngineHost.Prefab("Map" + slots));
            EngineHost.Load<UIPanel>(map.gameObject);
            EngineHost.Load<UIScrollView>(map.gameObject);
            var shadows = Enumerable.Range(0, slots).Select(i =>
            {
                var b = Part<WarShadowButton>(map, "slot" + i);
                EngineHost.Load<UISprite>(b.gameObject);
                b.transform.localPosition = new Vector3(0, 200 * i, 0);
                return b;
            }).ToArray();
            EngineHost.Load<UICenterOnChild>(shadows[0].gameObject);
            Set(map, "_warShadow", shadows);
            foreach (var f in new[] { "_completed", "_lights", "_nextLevel", "_locksForPaywall" })
                Parts(map, f, Enumerable.Range(0, slots).Select(i => f + i).ToArray());
            Set(Get<AStar>(map, "_astar"), "_rows", new[] { new MapRoute { Levels = Enumerable.Range(0, slots).ToArray() } });
            Set(map, "_stepsMan", Enumerable.Range(1, slots - 1).Select(i => new StepsMan
                { From = i - 1, To = i, Steps = new[] { shadows[i - 1].gameObject, shadows[i].gameObject } }).ToArray());
            return map;
        }

        protected void MapView(params MapDrawing[] maps)
        {
            var ui = View(w => w.MapUi);
            Set(ui, "_maps", maps);
            Set(ui, "_present", Buttons(ui, "present", "presentWaiting"));
            Set(ui, "_achiv", Buttons(ui, "achiv", "achivFinished"));
            Set(ui, "_startLevelButtons", Buttons(ui, "play", "paySilver", "payVideo"));
            Set(ui, "_paywallAmountTooths", new[] { Part<UILabel>(ui, "price") });
            Parts(ui, "_difficultyStarsOn", "on0", "on1", "on2");
            Parts(ui, "_difficultyStarsOff", "off0", "off1", "off2");
        }

        static PushButton[] Buttons(Component owner, params string[] names) => names.Select(n => Part<PushButton>(owner, n)).ToArray();

        /// <summary>Boots a new player (tutorials off) who finishes the first room and comes to the map.</summary>
        protected void ToMap(Action<Host> setup = null, params int[] maps)
        {
            Start(setup, maps);
            Game.Frames(3);
            EndRoom();
        }

        protected void Start(Action<Host> setup = null, params int[] maps) => Boot(game =>
        {
            MapView((maps.Length > 0 ? maps : new[] { 4 }).Select(Drawing).ToArray());
            PlayerPrefs.SetInt("ShowHelp", 0);
            setup?.Invoke(game);
        });

        /// <summary>The second room played from the map, then the man walks to the paywalled third.</summary>
        protected void AtPaywall()
        {
            ToMap();
            Walk(1);
            Click("play");
            EndRoom();
            Walk(2);
        }

        protected static LevelsMap.PaywallSettings Paywall(Host game) => Get<List<LevelsMap.PaywallSettings>>(Get<LevelsMap>(game.Settings, "_levelsMap"), "_paywalls")[0];

        /// <summary>The room's exit: the level ends and the map comes after the fade.</summary>
        protected void EndRoom()
        {
            Game.Rooms.CurrentRoom.EndLevel();
            Game.Frames(40);
        }

        protected void Walk(int slot)
        {
            Click("slot" + slot);
            Game.Frames(100);
        }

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
            Assert.Equal("11", Text("_amountGoldenTooths"));
            Assert.Equal(0.01f, Alpha("slot0"));
            Assert.False(Shown("_completed0"));
            Assert.Equal(0.1f, Alpha("slot1"));
            Assert.True(Shown("_nextLevel1"));
            Assert.Equal(1f, Alpha("slot2"));
            Assert.True(Shown("presentWaiting") && !Shown("present"));
            Assert.Equal("1", Text("_quantityFinishedAchievments"));
            Assert.True(Shown("achivFinished") && !Shown("achiv"));
            Assert.False(Shown("_startPanel") || Shown("_toothPanel") || Shown("_errorBuyPanel"));
            Assert.Equal(0, PlayerPrefs.GetInt("manpos", -1));
        }

        [Fact]
        public void TappingALevelWalksTheManThereAndOpensItsStartPanel()
        {
            ToMap();
            Walk(2);
            Assert.False(Shown("_startPanel"));
            Assert.Equal(0, PlayerPrefs.GetInt("manpos"));

            Click("slot1");
            Game.Frames(5);
            Assert.False(Shown("_startPanel"));
            Walk(0); // a new target mid-walk: the man turns back
            Assert.Equal("Level 1", Text("_levelName"));
            Assert.Equal("0", Text("_awardText"));
            Assert.Equal(Host.Find("slot0").transform.position, Host.Find("_man").transform.position);
            Click("_closeStartLevel");
            Assert.False(Shown("_startPanel"));

            Walk(1);
            Assert.Equal("Level 2", Text("_levelName"));
            Assert.Equal("2", Text("_awardText"));
            Assert.True(Shown("on0") && !Shown("off0") && !Shown("on1") && Shown("off1"));
            Assert.True(Shown("play") && !Shown("paySilver"));
            Assert.Equal(1, PlayerPrefs.GetInt("manpos"));
            Assert.Equal(Host.Find("slot1").transform.position, Host.Find("_man").transform.position);
        }

        [Fact]
        public void PlayStartsTheChosenRoomAndANewPlayersMapStartsTheFirst()
        {
            Start();
            Click("_map");
            Assert.Equal(new[] { "Menu", "Game" }, Windows);
            Assert.Equal("StudyRoom(Clone)", Game.Rooms.CurrentRoom.name);

            EndRoom();
            Walk(1);
            Click("play");
            Assert.Equal("Game", Windows.Last());
            Assert.Equal("Room1(Clone)", Game.Rooms.CurrentRoom.name);
        }

        /// <summary>Two maps: the first holds level 0 and its stairs, the second levels 2 and 3.</summary>
        static void Stairs(Host game) => Get<LevelsMap>(game.Settings, "_levelsMap").LevelsOnMap = new[] { 1, 2 };

        [Fact]
        public void StairsLeadToTheNextMapAndBack()
        {
            ToMap(Stairs, 2, 3);
            Walk(1);
            Assert.True(Shown("_stairsPanel") && !Shown("_startPanel"));
            Click("_closeStairsButton");
            Assert.False(Shown("_stairsPanel"));

            Click("slot0");
            Walk(1);
            Click("_stairsButton");
            Game.Frames(10);
            Assert.Equal(1, PlayerPrefs.GetInt("currentMap"));
            Assert.Equal("Map3(Clone)", Host.Find("_man").transform.parent.name);
            Assert.Equal(Host.Find("slot0").transform.position, Host.Find("_man").transform.position);
            Assert.Equal(0.01f, Alpha("slot0"));
            Assert.True(Shown("_nextLevel1"));
            Restart(game => { Stairs(game); MapView(Drawing(2), Drawing(3)); });
            Assert.Equal("Map3(Clone)", Host.Find("_man").transform.parent.name);
            Walk(1);
            Assert.Equal("Level 3", Text("_levelName"));

            Click("_closeStartLevel");
            Walk(0);
            Click("_stairsButton");
            Game.Frames(10);
            Assert.Equal(0, PlayerPrefs.GetInt("currentMap"));
            Assert.Equal("Map2(Clone)", Host.Find("_man").transform.parent.name);
            Assert.Equal(Host.Find("slot1").transform.position, Host.Find("_man").transform.position);
        }

        [Fact]
        public void PaidTeethStartTheWaitAndTheLevelOpensWhenItEnds()
        {
            AtPaywall();
            Assert.True(Shown("paySilver") && !Shown("play") && !Shown("_timePanel") && Shown("_locksForPaywall0"));
            Assert.Equal("5", Text("price"));
            Assert.NotEqual(Color.red, Host.Find("price").GetComponent<UILabel>().color);

            Click("paySilver");
            Game.Frames(2);
            Assert.Equal("8", Text("_amountGoldenTooths"));
            Assert.True(Shown("payVideo") && Shown("_timePanel") && !Shown("paySilver"));
            Assert.Matches("^(60 : 00|59 : [0-5][0-9])$", Text("_timeToOpenLevel"));

            var data = Resolve<Acme.DataService.Interfaces.IDataService>(); // an hour later
            var levels = data.GetObject<Obneria.Gameplay.Levels.GameLevels>("levels");
            levels.Paywalls[2].StartTime -= TimeSpan.TicksPerHour;
            data.SetObject("levels", levels);
            Restart(game => MapView(Drawing(4)));
            Walk(2);
            Assert.True(Shown("play") && !Shown("payVideo") && !Shown("_timePanel") && !Shown("_locksForPaywall0"));
            Click("play");
            Assert.Equal("Room2(Clone)", Game.Rooms.CurrentRoom.name);
        }

        [Fact]
        public void TooFewTeethPayNothing()
        {
            ToMap(game => { Paywall(game).Level = 1; Paywall(game).PriceInSilver.Amount = 12; });
            Walk(1);
            Assert.Equal(Color.red, Host.Find("price").GetComponent<UILabel>().color);
            Click("paySilver");
            Assert.Equal("11", Text("_amountGoldenTooths"));
            Assert.True(Shown("paySilver") && !Shown("_timePanel"));
        }

        [Fact]
        public void AWatchedVideoCutsTheWaitByHalfAnHour()
        {
            AtPaywall();
            Click("paySilver");
            PaidAdvertise.SetOutcome(Advertise.Chance, AdvertiseResult.Error);
            Click("payVideo");
            Assert.Equal("Loading...", Text("_textOnButtonSkipVideo"));
            Game.Frames(3);
            Assert.Equal("Skip with a video", Text("_textOnButtonSkipVideo"));
            Assert.Matches("^(60 : 00|59 : [0-5][0-9])$", Text("_timeToOpenLevel"));

            PaidAdvertise.SetOutcome(Advertise.Chance, null);
            Click("payVideo");
            Game.Frames(3);
            Assert.Matches("^(30 : 00|29 : [0-5][0-9])$", Text("_timeToOpenLevel"));
            Click("payVideo");
            Game.Frames(3);
            Assert.True(Shown("play") && !Shown("_timePanel") && !Shown("_locksForPaywall0"));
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
            Assert.Equal("16", Text("_amountGoldenTooths"));
            Assert.Equal("16", Text("_amountGolden"));

            Click("_visitShop");
            Assert.True(Shown("_errorBuyPanel"));
            Assert.Equal("NotInitialized", Text("_errorText"));
            Click("_errorBuyPanel");
            Assert.False(Shown("_errorBuyPanel"));
            Assert.Equal("16", Text("_amountGolden"));

            MarketController.SetPaid(10);
            Click("_visitShop");
            Assert.Equal("26", Text("_amountGolden"));
            Assert.False(Shown("_errorBuyPanel"));
            Click("_closeToothPanel");
            Assert.False(Shown("_toothPanel"));
        }
    }
}
