// The DistanceMobileCore.Utils namespace is imported by GetDistanceManager and 002 but none of its
// members are used; the declaration keeps those imports valid.
namespace DistanceMobileCore.Utils
{
}
