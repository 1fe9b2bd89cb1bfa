/*
 * Two currency options, USD and EURO, with enum values 0 and 1.
 */
namespace DistanceMobile.Types
{
    public enum CurrencyType
    {
        USD,
        EURO
    }
}
