/*
 * Maps a performance indicator value to one of five fixed colors, chosen by ascending thresholds
 * around 1.0.
 */
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
    public static class EarnedValueTreeMapColorMapper
    {
        public static Int64 GetPerformanceIndicatorColor(double performanceIndicatorValue)
        {
            // Each eight-digit hex string is parsed as a 32-bit pattern on every call, then
            // widened into the Int64 result.
            Int32 colorEeVeryGood = Int32.Parse("ffC9D5AA", System.Globalization.NumberStyles.HexNumber);
            Int32 colorEeGood = Int32.Parse("ffDEDEB4", System.Globalization.NumberStyles.HexNumber);
            Int32 colorEeNeutral = Int32.Parse("ffFFE8B0", System.Globalization.NumberStyles.HexNumber);
            Int32 colorEeBad = Int32.Parse("ffFADCB0", System.Globalization.NumberStyles.HexNumber);
            Int32 colorEeVeryBad = Int32.Parse("ffE9BDB7", System.Globalization.NumberStyles.HexNumber);

            Int64 color;

            // The bands are half-open: below 0.5, 0.5 to 0.9, 0.9 to 1.1, 1.1 to 1.5, and 1.5 or
            // more. For example, 1.0 gets the neutral color and 1.2 the good one. NaN fails every
            // comparison and falls through to the very-good color.
            if (performanceIndicatorValue < 0.5)
            {
                color = colorEeVeryBad;
            }
            else if (performanceIndicatorValue < 0.9)
            {
                color = colorEeBad;
            }
            else if (performanceIndicatorValue < 1.1)
            {
                color = colorEeNeutral;
            }
            else if (performanceIndicatorValue < 1.5)
            {
                color = colorEeGood;
            }
            else
            {
                color = colorEeVeryGood;
            }

            return color;
        }
    }
}
