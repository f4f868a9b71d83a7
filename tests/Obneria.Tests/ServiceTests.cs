/*
 * Exercises map-side services in a running game: the daily present, achievements, the level
 * reminder, chance ads, analytics and saved progress across restarts. Tests use helpers inherited
 * from MapScene such as ToMap, Walk, EndRoom and Log, and check totals through the golden-tooth
 * label. Where a restart is involved, the state checked afterwards comes only from saved data.
 */
using System;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.DataService.Interfaces;
using Obneria.Ui.Map.Present;
using Obneria.Ux.Map.DailyPresents;
using Play;
using Plugins.Extensions.NGUI.Scripts.UI;
using Xunit;

namespace Obneria.Tests
{
    public class ServiceTests : MapScene
    {
        /// <summary>
        /// Opens the present popup, picks a day and opens its box. The box button reads
        /// "Loading..." until three frames pass and the opened box appears.
        /// </summary>
        void Claim(string day)
        {
            Click("_present1");
            Click(day);
            Assert.True(Shown("_presentBox0") && !Shown("_presentBox1") && !Shown(day));
            Click("_presentBoxButton");
            Assert.Equal("Loading...", Text("_presentBoxButton/Label"));
            Game.Frames(3);
            Assert.True(Shown("_openBox0"));
        }

        [Fact]
        public void DailyPresentPaysOnceADayFromTheCollectScreen()
        {
            ToMap();
            Click("_present1");
            Assert.Equal("Present", Windows.Last());
            Assert.True(Shown("_takeButton"));
            Click("_closePresent");
            Click("_warShadow1");
            Game.Frames(5);
            Click("_present1");
            Game.Frames(100); // the man's arrival closes the popup too
            Assert.False(Shown("Present(Clone)"));
            Assert.True(Shown("_startPanel"));
            // The balance before any claim; later totals add to it, for example 11 + 5 = 16.
            Assert.Equal("11", Text("_amountGoldenTooths"));

            Claim("_presentses0");
            Assert.Equal("Take 5", Text("_collectButton/Label"));
            Click("_collectButton");
            Assert.False(Shown("Present(Clone)"));
            Assert.Equal("16", Text("_amountGoldenTooths"));
            // After the claim, _present1 is gone and _present0 remains, whose popup lacks a take
            // button, as checked further down.
            Assert.True(Shown("_present0") && !Shown("_present1"));

            var data = Resolve<IDataService>(); // a day later
            var prize = data.GetObject<DataPresent>("DailyPrize");
            // Time is stored in ticks. Subtracting 25 hours (900,000,000,000 ticks) makes the last
            // claim look more than a day old.
            prize.Time -= TimeSpan.TicksPerHour * 25;
            data.SetObject("DailyPrize", prize);
            Restart();
            Claim("_presentses1");
            // The second day's prize is 6, so 16 + 6 = 22.
            Assert.Equal("Take 6", Text("_collectButton/Label"));
            Click("_collectButton");
            Assert.Equal("22", Text("_amountGoldenTooths"));
            Click("_present0");
            Assert.False(Shown("_takeButton"));
            // The countdown for the next day accepts hour 23 or 24 with any minute, so either
            // rounding of the remaining time passes.
            Assert.Matches("^2[34]   [0-5][0-9]$", Get<UILabel>(Host.Find("_presentses2").GetComponent<Presents>(), "_dayText").text);
        }

        [Fact]
        public void FinishedAchievementsPayTheirPrizesStepByStep()
        {
            ToMap(game =>
            {
                var quests = Get<Acme.Quests.QuestsDatabase>(game.Settings, "_questsDatabase").GetAll();
                // Lowering the targets before Run means two achievements count as finished when
                // the map opens.
                quests[1].Conditions[0].Value = 1;
                quests[2].Conditions[0].Value = 2;
            });
            Assert.Equal("2", Text("_quantityFinishedAchievments"));
            Click("_achiv1");
            Assert.Equal("Achiv", Windows.Last());
            Assert.Equal("1 / 1", Text("_progress"));
            // Prizes are paid one step at a time: 11 + 1 = 12, then 12 + 2 = 14. After the last
            // step of this run, progress shows the next target.
            Assert.Equal("Take 1", Text("_takeLabel"));
            Click("_takeButton");
            Assert.Equal("12", Text("_amountGoldenTooths"));
            Assert.Equal("1 / 1", Text("_progress"));
            Assert.True(Shown("_takeButton") && Shown("_fillStar0") && Shown("_emptyStar1"));
            Click("_takeButton");
            Assert.Equal("14", Text("_amountGoldenTooths"));
            Assert.Equal("1 / 2", Text("_progress"));
            Assert.True(!Shown("_takeButton") && Shown("_fillStar1") && Shown("_emptyStar2"));

            Click("_closeAchiv");
            Assert.False(Shown("Achiv(Clone)"));
            Assert.True(Shown("_achiv0") && !Shown("_achiv1"));
            Walk(1);
            Click("_startLevelButtons0");
            EndRoom();
            // Finishing room 1 completes one more step, and taking it pays 5: 14 + 5 = 19.
            Assert.Equal("1", Text("_quantityFinishedAchievments"));
            Click("_achiv1");
            Click("_takeButton");
            Assert.Equal("19", Text("_amountGoldenTooths"));
            Assert.Equal("Complete", Text("_progress"));
            Assert.True(!Shown("_takeButton") && Shown("_fillStar2"));
        }

        [Fact]
        public void CompletedLevelsFinishTheLevelAchievementsAndTheyStaySaved()
        {
            ToMap();
            Walk(1);
            Click("_startLevelButtons0");
            EndRoom();
            Assert.Equal("2", Text("_quantityFinishedAchievments"));
            Restart();
            Assert.Equal(new[] { "MapUi" }, Windows);
            // The finished count is read back from the save after the restart, not recomputed from
            // the running session.
            Assert.Equal("2", Text("_quantityFinishedAchievments"));
        }

        [Fact]
        public void TheLevelReminderIsScheduledWhenARoomLoadsAndCancelledWhenItIsDone()
        {
            // At 10:00 (36,000 s since midnight) this gives 147,600 − 36,000 = 111,600 s.
            static long Delay() => 41 * 3600 - (long)DateTime.Now.TimeOfDay.TotalSeconds; // seconds to 17:00 tomorrow
            var before = Delay();
            Start();
            Game.Frames(3);
            var after = Delay();
            var push = Assert.Single(Log, l => l.Contains("PushManager"));
            // Splitting on '(' and ',' leaves the delay at index 2, with a leading space that
            // long.Parse accepts.
            var delay = long.Parse(push.Split('(', ',')[2]);
            // The game computes its delay between the two readings, so the value must fall between
            // the later, smaller one and the earlier, larger one.
            Assert.InRange(delay, after, before);
            Assert.Equal($"AndroidJavaClass com.acme.sdk.push.PushManager.StartPush(1, {delay}, A door is waiting, Come back and open the next room!)", push);

            EndRoom();
            Assert.Equal("AndroidJavaClass com.acme.sdk.push.PushManager.StopPush(1)", Log.Last(l => l.Contains("PushManager")));
        }

        [Fact]
        public void ChanceAdsNotWatchedToTheEndPayNothing()
        {
            ToMap();
            Click("_leftPlus");
            // A failed ad leaves the button text and the balance unchanged.
            PaidAdvertise.SetOutcome(Advertise.Chance, AdvertiseResult.Error);
            Click("_showVideo");
            Game.Frames(3);
            Assert.Equal("Watch video", Text("_textOnButtonShowVideo"));
            Assert.Equal("11", Text("_amountGoldenTooths"));
            Click("_closeToothPanel");
            Claim("_presentses0"); // the present pays whatever the ad reports
            Click("_collectButton");
            Assert.Equal("16", Text("_amountGoldenTooths"));
        }

        [Fact]
        public void TeethAndProgressSurviveARestart()
        {
            ToMap();
            Click("_leftPlus");
            // With no forced outcome the chance ad pays, and 16 after the restart shows 5 teeth
            // were added and saved.
            Click("_showVideo");
            Game.Frames(3);
            Click("_closeToothPanel");
            Walk(1);
            Restart();
            Assert.Equal(new[] { "MapUi" }, Windows);
            Assert.Equal("16", Text("_amountGoldenTooths"));
            Assert.True(Shown("_nextLevel1") && !Shown("_nextLevel2"));
            // The man's saved position is the first shadow he walked to.
            Assert.Equal(Host.Find("_warShadow1").transform.position, Host.Find("_man").transform.position);
        }

        [Fact]
        public void LevelsAndMapClicksAreReported()
        {
            Start();
            Game.Frames(3);
            EndRoom();
            Walk(1);
            Click("_startLevelButtons0");
            // Substring(45) removes the matched prefix, leaving the event name and its JSON
            // payload.
            var sent = Log.Where(l => l.StartsWith("AndroidJavaClass com.acme.sdk.Analytics.Send(")).Select(l => l.Substring(45)).ToArray();
            Assert.Equal(5, sent.Length);
            Assert.Equal("MENU.click.first, {\"btn_new\": \"Click New Game\"})", sent[0]);
            Assert.Equal("GAME.level.start, {\"Level_number\":\"001\"})", sent[1]);
            // Only the prefix is checked because the rest of the completion payload varies from
            // run to run.
            Assert.StartsWith("GAME.level.complete, {\"Level_number\":{\"001\":\"", sent[2]);
            Assert.Equal("MENU.click.first, {\"btn_lvl\": \"1\"})", sent[3]);
            Assert.Equal("GAME.level.start, {\"Level_number\":\"002\"})", sent[4]);
        }
    }
}
