namespace DistanceMobileCore.Types
{
    /// <summary>
    /// A country from the embedded Country.txt list: ISO code and English name.
    /// </summary>
    public class Country
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
