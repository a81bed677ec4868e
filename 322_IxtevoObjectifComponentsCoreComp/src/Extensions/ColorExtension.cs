namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

public static class ColorExtension
{
  /// <summary>
  ///   Creates color with corrected brightness.
  /// </summary>
  /// <param name="color">Color to correct.</param>
  /// <param name="factor">
  ///   The brightness correction factor. Must be between -1 and 1.
  ///   Negative values produce darker colors.
  /// </param>
  /// <returns>
  ///   Corrected <see cref="Color" /> structure.
  /// </returns>
  /// <remarks>
  ///   <para>
  ///     Brightens the <paramref name="color" /> if the <paramref name="factor" /> is positive, 
  ///     otherwise darkens.
  ///   </para>
  /// </remarks>
  [SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
  public static Color GetBrightenedColor(this Color color, double factor = 0.5)
  {
    // Out-of-range factors throw. Within range each channel stays in 0 to 255, so the byte casts
    // below never wrap.
    if (factor is < -1 or > 1)
      throw new ArgumentException("Factor must be between -1 and 1.", nameof(factor));

    double r = color.R;
    double g = color.G;
    double b = color.B;

    if (factor < 0)
    {
      // Darkening scales toward 0: factor -0.5 turns 200 into 100.
      r *= 1 + factor;
      g *= 1 + factor;
      b *= 1 + factor;
    }
    else
    {
      // Brightening moves toward 255 by that fraction of the gap: factor 0.5 turns 100 into 177.5,
      // truncated to 177.
      r = ((255 - r) * factor) + r;
      g = ((255 - g) * factor) + g;
      b = ((255 - b) * factor) + b;
    }

    // Alpha is kept as it is, and fractions are truncated, not rounded.
    return Color.FromArgb(color.A, (byte)r, (byte)g, (byte)b);
  }
}
