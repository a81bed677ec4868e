/*
 * Lightens or darkens a colour packed into a long, adjusting only its three low-order channel
 * bytes and leaving the upper bytes as they were.
 */
using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils
{
    internal static class ColorUtil
    {
        internal static long GetBrightenedColorForRowBackground(long customColor)
        {
            // Moves each channel 60% of the way toward 255; for example a red of 100 becomes (255
            // - 100) * 0.6 + 100 = 193.
            return GetBrightenedColor(customColor, 0.6);
        }

        internal static long GetBrightenedColor(long customColor, double factor)
        {
            if (factor < -1 || factor > 1)
            {
                throw new ArgumentException("Factor must be between -1 and 1.", nameof(factor));
            }

            // On a little-endian platform bytes[0] is the lowest byte, so blue is bits 0-7, green
            // 8-15 and red 16-23.
            byte[] bytes = BitConverter.GetBytes(customColor);
            double red = bytes[2];
            double green = bytes[1];
            double blue = bytes[0];
            // A negative factor scales toward black, so -0.25 multiplies each channel by 0.75; the
            // byte casts below truncate fractions.
            if (factor < 0.0)
            {
                factor = 1.0 + factor;
                red *= factor;
                green *= factor;
                blue *= factor;
            }
            else
            {
                red = (255.0 - red) * factor + red;
                green = (255.0 - green) * factor + green;
                blue = (255.0 - blue) * factor + blue;
            }
            bytes[2] = (byte)red;
            bytes[1] = (byte)green;
            bytes[0] = (byte)blue;
            return BitConverter.ToInt64(bytes, 0);
        }
    }
}
