/*
 * Defines three bypass options in upper case; NONE is 0, the default.
 */
namespace DistanceMobileCore.Types
{
	public enum SecaBypassOption : int
	{
		NONE = 0,
		NORMAL = 1,
		SHORTEST = 2
	}
}
