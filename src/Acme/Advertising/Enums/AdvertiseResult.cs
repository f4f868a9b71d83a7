// Stand-in for the ad network SDK: the results an ad reports. Video and Reward report
// Processed/NoInternet/NotReady/Error/Skipped; Chance, FULLSCREEN and WATCH report Ok/Error/Closed/Shown/Clicked.
namespace Acme.Advertising.Enums
{
    public enum AdvertiseResult
    {
        Ok,
        Processed,
        Shown,
        Clicked,
        Closed,
        Skipped,
        NotReady,
        NoInternet,
        Error
    }
}
