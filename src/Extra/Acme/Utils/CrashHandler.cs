// Stand-in for crash reporting: created at boot by AdvertiseInstaller; records and sends nothing.
namespace Extra.Acme.Utils
{
    public class CrashHandler
    {
    }
}
