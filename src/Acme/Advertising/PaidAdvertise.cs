// Stand-in for the ad network SDK's video and full-screen ads: shows nothing and reports, on a later
// frame, that the ad was watched to the end (Processed for Video/Reward, Ok for the other placements),
// unless a test has set another outcome for the placement.
using System;
using System.Collections.Generic;
using Acme.Ad;
using Acme.Advertising.Enums;

namespace Acme.Advertising
{
    public class PaidAdvertise
    {
        private static readonly Dictionary<Advertise, AdvertiseResult> _outcomes = new Dictionary<Advertise, AdvertiseResult>();
        private readonly AdSdk _adSdk;

        public PaidAdvertise(AdSdk adSdk)
        {
            _adSdk = adSdk;
        }

        /// <summary>
        /// Tests only: the result later Show calls report for this placement; null restores "watched to the end".
        /// </summary>
        public static void SetOutcome(Advertise placement, AdvertiseResult? result)
        {
            if (result.HasValue) _outcomes[placement] = result.Value;
            else _outcomes.Remove(placement);
        }

        public void Preload(Advertise placement)
        {
        }

        public void Show(Advertise placement, Action<AdvertiseResult> callback)
        {
            AdvertiseResult result;
            if (!_outcomes.TryGetValue(placement, out result))
                result = placement == Advertise.Video || placement == Advertise.Reward ? AdvertiseResult.Processed : AdvertiseResult.Ok;
            _adSdk.Post(() => callback(result));
        }
    }
}
