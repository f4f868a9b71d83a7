// Stand-in for the ad network SDK: the ad placements the game asks for.
namespace Acme.Advertising.Enums
{
    public enum Advertise
    {
        Chance,
        Reward,
        Video,
        FULLSCREEN,
        WATCH
    }
}
