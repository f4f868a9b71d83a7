/*
 * Tracks a seven-day daily prize cycle saved through the data service under "DailyPrize". Load
 * must run first to read or create the saved record. Define then advances the day once at least 24
 * hours have passed since the last stamp, or restarts the cycle after more than 48. It also
 * restamps the time, reports day-based statistics and saves. TakePrize pays the current day's
 * reward in silver_tooths and saves, and GetTimer shows the time left in the current 24-hour
 * window.
 */
using System;
using System.Text;
using Extra.Acme;
using Acme.DataService.Interfaces;
using Acme.Merchant;
using Acme.Statistics;
using Acme.Statistics.Signals;

namespace Obneria.Ux.Map.DailyPresents
{
    public class DailyPresent
    {
        private const string SAVE_PRESENT = "DailyPrize";

        private const int TIMEOUT = 24;

        private DataPresent _dailyPrize;

        private readonly IDataService _dataService;
        private readonly MerchantController _merchantController;

        private readonly int[] _rewards = {5, 6, 7, 8, 9, 10, 15};

        private readonly StatisticsIncrement _statisticsInc;

        public DailyPresent(IDataService dataService,
            MerchantController merchantController, 
            StatisticsIncrement statisticsInc)
        {
            _dataService = dataService;
            _merchantController = merchantController;
            _statisticsInc = statisticsInc;
        }

        public int GetReward(int day)
        {
            // Days outside 1 to 7 fall back to day 1, e.g. day 0 or 9 gives 5, while day 7 gives
            // 15.
            if (day < 1 || day > _rewards.Length)
                day = 1;
            
            return _rewards[day - 1];
        }

        public void TakePrize()
        {
            _dailyPrize.NeedPrize = false;
            _merchantController.Give("silver_tooths", GetReward(_dailyPrize.Day));
            Save();
        }

        public void Load()
        {
            if (_dataService.Has(SAVE_PRESENT))
            {
                _dailyPrize = _dataService.GetObject<DataPresent>(SAVE_PRESENT);
                return;
            }

            D.Plain("NEW").Green.Log();
            _dailyPrize = new DataPresent();
            _dailyPrize.Initialiaze();
            Save();
        }
        public void Define()
        {
            // Hours are truncated, so 23 hours 59 minutes counts as 23 and leaves everything
            // unchanged, including the stored time.
            if (GetDifferenceHour(_dailyPrize.Time) < TIMEOUT)
                return;
            
            // E.g. on day 3, a gap of 30 hours moves to day 4 with a prize due, and a gap of
            // exactly 48 still advances. A gap of 49 hours restarts at day 1, and advancing past
            // day 7 also wraps to day 1.
            if(GetDifferenceHour(_dailyPrize.Time) > 2*TIMEOUT)
            {
                _dailyPrize.Initialiaze();
            }
            else
            {
                _dailyPrize.Day++;
                if(_dailyPrize.Day > 7)
                    _dailyPrize.Initialiaze();
                _dailyPrize.NeedPrize = true;
            }

            _dailyPrize.Time = DateTime.Now.Ticks;
            
            StatisticsForQuest();
            
            Save();
        }

        private void StatisticsForQuest()
        {
            // Only days 2, 3 and 7 fire statistics, and only when Define has moved the day.
            switch (_dailyPrize.Day)
            {
                case 2:
                    _statisticsInc.Fire("open_game2");
                    break;
                case 3:
                    _statisticsInc.Fire("open_game3");
                    break;
                case 7:
                    _statisticsInc.Fire("open_game7");
                    break;
            }
        }

        private long GetDifferenceHour(long ticks)
        {
            ticks = DateTime.Now.Ticks - ticks;
            return ticks/TimeSpan.TicksPerSecond/3600;
        }

        private void Save()
        {
            _dataService.SetObject(SAVE_PRESENT, _dailyPrize);
            _dataService.Save();
        }

        public int GetCurrentDay() { return _dailyPrize.Day; }

        public bool IsNeedTakePrize() { return _dailyPrize.NeedPrize; }

        public string GetTimer()
        {
            // Elapsed minutes are subtracted from 1440 and split into hours and minutes, e.g. 90
            // minutes elapsed gives "22   30".
            long t = (DateTime.Now.Ticks - _dailyPrize.Time) / TimeSpan.TicksPerSecond/60;
            long m = 24 * 60 - t;
            long h = m / 60;
            m %= 60;
            StringBuilder timer = new StringBuilder();
            timer.Append(h.ToString("D2"));
            timer.Append("   ");
            timer.Append(m.ToString("D2"));
            return timer.ToString();
        }

        public bool IsActivePrize()
        {
            return _dailyPrize.NeedPrize;
        }
    }

    [Serializable]
    public class DataPresent
    {
        public int Day;

        public bool NeedPrize;

        /// <summary>
        /// DateTime ticks of the last Define or initialisation.
        /// </summary>
        public long Time;

        public void Initialiaze()
        {
            Day = 1;
            Time = DateTime.Now.Ticks;
            NeedPrize = true;
        }
    }
}
