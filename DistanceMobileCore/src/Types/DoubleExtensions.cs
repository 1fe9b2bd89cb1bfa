using System;

namespace DistanceMobileCore.Types
{
    public static class DoubleExtensions
    {
        /// <summary>True when the two values differ by no more than epsilon.</summary>
        public static bool CompareWithEpsilon(this double value, double other, double epsilon)
        {
            return Math.Abs(value - other) <= epsilon;
        }
    }
}
