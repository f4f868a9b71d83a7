/*
 * Saved paywall record for one level: its state, None by default, and the tick time at which it
 * was paid.
 */
using System;

namespace Obneria.Gameplay.Levels
{
    [Serializable]
    public class Paywall
    {
        public PaywallStates State;
        public long StartTime;

        public Paywall()
        {
            State = PaywallStates.None;
            StartTime = 0;
        }
    }
}
