namespace DistanceMobile.ResLang
{
    /// <summary>
    /// Plain-text captions of the bunker info screen's price button.
    /// </summary>
    public static class ResLocalisation
    {
        public const string Oil_Price = "Oil price";

        public const string ReportinUSD = "in USD";
    }
}
