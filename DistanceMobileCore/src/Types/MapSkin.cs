/*
 * Defines six map skins, each with an explicit int value from 0 to 5.
 */
namespace DistanceMobileCore.Types
{
	public enum MapSkin : int
	{
		Original = 0,
		SkyBlue = 1,
		SkyBlue2 = 2,
		Khaki = 3,
		Black = 4,
		LoadLineZone = 5,
	}
}
