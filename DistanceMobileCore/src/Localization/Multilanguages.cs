namespace DistanceMobileCore.Localization
{
    /// <summary>
    /// Plain-text captions and messages of the estimation screens.
    /// </summary>
    public static class Multilanguages
    {
        public const string EstimationCaption = "Estimation";

        public const string EstimationAnalyzerCaption = "Estimation Analyzer";

        public const string DidNotEnterACorrectValue = "You did not enter a correct value.";
    }
}
