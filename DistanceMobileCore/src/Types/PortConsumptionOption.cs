/*
 * Defines four port consumption options; Default is 0, the enum's default value.
 */
namespace DistanceMobileCore.Types
{
	public enum PortConsumptionOption : int
	{
		Default = 0,
		NormalConsumptionPort = 1,
		EcaConsumptionPort = 2,
		EcaConsumptionAll = 3
	}
}
