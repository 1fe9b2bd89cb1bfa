namespace DistanceMobileCore.Types
{
    /// <summary>
    /// The figure EstimationAnalyzerCalculator solves for from the others.
    /// </summary>
    public enum EstimatonAnalyzerType
    {
        Freight,
        Quantity,
        Hire,
        Profit
    }
}
