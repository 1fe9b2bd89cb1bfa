/*
 * Defines three map types with fixed int values 0 to 2.
 */
namespace DistanceMobileCore.Types
{
	public enum MapType : int
	{
		Spherical = 0,
		Cartesian = 1,
		Mercator = 2,
	}
}
