using System;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.DataService.Interfaces;
using Obneria.Ui.Components;
using Obneria.Ui.Map.Achivs;
using Obneria.Ui.Map.Present;
using Obneria.Ux.Map.DailyPresents;
using Play;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Obneria.Tests
{
    public class ServiceTests : MapScene
    {
        /// <summary>The present popup's parts: seven day cells, boxes and the labels on its buttons.</summary>
        void PresentView()
        {
            var ui = View(w => w.Present);
            Set(ui, "_presentses", Enumerable.Range(1, 7).Select(d =>
            {
                var day = Part<Presents>(ui, "day" + d);
                Parts(day, "_prize", "closed" + d, "open" + d);
                return day;
            }).ToArray());
            Parts(ui, "_presentBox", "box", "bigBox");
            Parts(ui, "_openBox", "openBox", "openBigBox");
            Part<UILabel>(Get<PushButton>(ui, "_presentBoxButton"), "boxLabel");
            Part<UILabel>(Get<PushButton>(ui, "_collectButton"), "collectLabel");
        }

        void AchivView()
        {
            var row = Get<Achievment>(View(w => w.Achiv), "_achievmentPrefab");
            row.transform.SetParent(null, false); // a prefab of its own
            Parts(row, "_emptyStar", "empty0", "empty1", "empty2");
            Parts(row, "_fillStar", "fill0", "fill1", "fill2");
        }

        void Claim(string day)
        {
            Click("presentWaiting");
            Click(day);
            Assert.True(Shown("box") && !Shown("bigBox") && !Shown(day));
            Click("_presentBoxButton");
            Assert.Equal("Loading...", Text("boxLabel"));
            Game.Frames(3);
            Assert.True(Shown("openBox"));
        }

        [Fact]
        public void DailyPresentPaysOnceADayFromTheCollectScreen()
        {
            ToMap(game => PresentView());
            Click("presentWaiting");
            Assert.Equal("Present", Windows.Last());
            Assert.True(Shown("_takeButton"));
            Click("_closePresent");
            Click("slot1");
            Game.Frames(5);
            Click("presentWaiting");
            Game.Frames(100); // the man's arrival closes the popup too
            Assert.False(Shown("Present(Clone)"));
            Assert.True(Shown("_startPanel"));
            Assert.Equal("11", Text("_amountGoldenTooths"));

            Claim("day1");
            Assert.Equal("Take 5", Text("collectLabel"));
            Click("_collectButton");
            Assert.False(Shown("Present(Clone)"));
            Assert.Equal("16", Text("_amountGoldenTooths"));
            Assert.True(Shown("present") && !Shown("presentWaiting"));

            var data = Resolve<IDataService>(); // a day later
            var prize = data.GetObject<DataPresent>("DailyPrize");
            prize.Time -= TimeSpan.TicksPerHour * 25;
            data.SetObject("DailyPrize", prize);
            Restart(game => { MapView(Drawing(4)); PresentView(); });
            Claim("day2");
            Assert.Equal("Take 6", Text("collectLabel"));
            Click("_collectButton");
            Assert.Equal("22", Text("_amountGoldenTooths"));
            Click("present");
            Assert.False(Shown("_takeButton"));
            Assert.Matches("^2[34]   [0-5][0-9]$", Get<UILabel>(Host.Find("day3").GetComponent<Presents>(), "_dayText").text);
        }

        [Fact]
        public void FinishedAchievementsPayTheirPrizesStepByStep()
        {
            ToMap(game =>
            {
                AchivView();
                var quests = Get<Acme.Quests.QuestsDatabase>(game.Settings, "_questsDatabase").GetAll();
                quests[1].Conditions[0].Value = 1;
                quests[2].Conditions[0].Value = 2;
            });
            Assert.Equal("2", Text("_quantityFinishedAchievments"));
            Click("achivFinished");
            Assert.Equal("Achiv", Windows.Last());
            Assert.Equal("1 / 1", Text("_progress"));
            Assert.Equal("Take 1", Text("_takeLabel"));
            Click("_takeButton");
            Assert.Equal("12", Text("_amountGoldenTooths"));
            Assert.Equal("1 / 1", Text("_progress"));
            Assert.True(Shown("_takeButton") && Shown("fill0") && Shown("empty1"));
            Click("_takeButton");
            Assert.Equal("14", Text("_amountGoldenTooths"));
            Assert.Equal("1 / 2", Text("_progress"));
            Assert.True(!Shown("_takeButton") && Shown("fill1") && Shown("empty2"));

            Click("_closeAchiv");
            Assert.False(Shown("Achiv(Clone)"));
            Assert.True(Shown("achiv") && !Shown("achivFinished"));
            Walk(1);
            Click("play");
            EndRoom();
            Assert.Equal("1", Text("_quantityFinishedAchievments"));
            Click("achivFinished");
            Click("_takeButton");
            Assert.Equal("19", Text("_amountGoldenTooths"));
            Assert.Equal("Complete", Text("_progress"));
            Assert.True(!Shown("_takeButton") && Shown("fill2"));
        }

        [Fact]
        public void CompletedLevelsFinishTheLevelAchievementsAndTheyStaySaved()
        {
            ToMap();
            Walk(1);
            Click("play");
            EndRoom();
            Assert.Equal("2", Text("_quantityFinishedAchievments"));
            Restart(game => MapView(Drawing(4)));
            Assert.Equal(new[] { "MapUi" }, Windows);
            Assert.Equal("2", Text("_quantityFinishedAchievments"));
        }

        [Fact]
        public void OffAndroidTheLevelReminderIsNeitherSentNorCancelled()
        {
            ToMap();
            Assert.Equal("MapUi", Windows.Last());
            Assert.DoesNotContain(Log, l => l.Contains("PushManager"));
        }

        [Fact]
        public void ChanceAdsNotWatchedToTheEndPayNothing()
        {
            ToMap(game => PresentView());
            Click("_leftPlus");
            foreach (var result in new[] { AdvertiseResult.Error, AdvertiseResult.Closed, AdvertiseResult.Shown, AdvertiseResult.Clicked })
            {
                PaidAdvertise.SetOutcome(Advertise.Chance, result);
                Click("_showVideo");
                Game.Frames(3);
                Assert.Equal("Watch video", Text("_textOnButtonShowVideo"));
                Assert.Equal("11", Text("_amountGoldenTooths"));
            }
            Click("_closeToothPanel");
            Claim("day1"); // the present pays whatever the ad reports
            Click("_collectButton");
            Assert.Equal("16", Text("_amountGoldenTooths"));
        }

        [Fact]
        public void TeethAndProgressSurviveARestart()
        {
            ToMap();
            Click("_leftPlus");
            Click("_showVideo");
            Game.Frames(3);
            Click("_closeToothPanel");
            Walk(1);
            Restart(game => MapView(Drawing(4)));
            Assert.Equal(new[] { "MapUi" }, Windows);
            Assert.Equal("16", Text("_amountGoldenTooths"));
            Assert.True(Shown("_nextLevel1") && !Shown("_nextLevel2"));
            Assert.Equal(Host.Find("slot1").transform.position, Host.Find("_man").transform.position);
        }

        [Fact]
        public void LevelsAndMapClicksAreReported()
        {
            Start();
            Game.Frames(3);
            EndRoom();
            Walk(1);
            Click("play");
            var sent = Log.Where(l => l.StartsWith("AndroidJavaClass com.acme.sdk.Analytics.Send(")).Select(l => l.Substring(45)).ToArray();
            Assert.Equal(5, sent.Length);
            Assert.Equal("MENU.click.first, {\"btn_new\": \"Click New Game\"})", sent[0]);
            Assert.Equal("GAME.level.start, {\"Level_number\":\"001\"})", sent[1]);
            Assert.StartsWith("GAME.level.complete, {\"Level_number\":{\"001\":\"", sent[2]);
            Assert.Equal("MENU.click.first, {\"btn_lvl\": \"1\"})", sent[3]);
            Assert.Equal("GAME.level.start, {\"Level_number\":\"002\"})", sent[4]);
        }
    }
}
