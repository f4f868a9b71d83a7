/*
 * Screen shapes that AspectRatioUtils.Aspect picks from the long-over-short side ratio.
 */
namespace Plugins.Extensions.Utils.Enums
{
	public enum AspectRatio
	{
		Other,
		Ratio_16_9,
		Screen3x4
	}
}
