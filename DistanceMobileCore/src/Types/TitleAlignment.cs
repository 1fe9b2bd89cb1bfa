/*
 * Defines ten title alignments; None is 0, so an unset value reads None.
 */
namespace DistanceMobileCore.Types
{
	public enum TitleAlignment : int
	{
		None = 0,
		Center = 1,
		Left = 2,
		Right = 3,
		TopLeft = 4,
		Top = 5,
		TopRight = 6,
		BottomLeft = 7,
		Bottom = 8,
		BottomRight = 9
	}
}
