/*
 * Defines four server types with fixed int values; Main is the default (0).
 */
namespace DistanceMobileCore.Types
{
	public enum ServerTypes : int
	{
		Main = 0,
		Alternative = 1,
		Alternative2 = 2,
		Custom = 3
	}
}
