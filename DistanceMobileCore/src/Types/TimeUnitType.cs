/*
 * Defines two time units; Days is 0, so it is the default value.
 */
namespace DistanceMobileCore.Types
{
	public enum TimeUnitType : int
	{
		Days = 0,
		Hours = 1
	}
}
