/*
 * Defines five speed types; Full is 0, so it is the default value.
 */
namespace DistanceMobileCore.Types
{
	public enum SpeedType : int
	{
		Full = 0,
		Eco = 1,
		Custom1 = 2,
		Custom2 = 3,
		Custom3 = 4
	}
}
