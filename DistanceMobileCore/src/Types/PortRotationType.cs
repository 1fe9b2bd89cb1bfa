/*
 * Defines two port rotation types; Laden is 0, so it is the default.
 */
namespace DistanceMobileCore.Types
{
	public enum PortRotationType : int
	{
		Laden = 0,
		Ballast = 1
	}
}
