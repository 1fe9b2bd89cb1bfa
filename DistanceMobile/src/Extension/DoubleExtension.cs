using System;

namespace DistanceMobile.Extension
{
    public static class DoubleExtension
    {
        /// <summary>
        /// The value, or max when the value is above it: 120.LimitMaxValue(99) is 99.
        /// </summary>
        public static double LimitMaxValue(this double value, double max)
        {
            return Math.Min(value, max);
        }
    }
}
