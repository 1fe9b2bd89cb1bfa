/*
 * Defines four port types; None is 0, so an unset field reads None.
 */
namespace DistanceMobileCore.Types
{
	public enum PortType : int
	{
		None = 0,
		Port = 1,
		Alias = 2,
		RoutingPoint = 3
	}
}
