/*
 * Converts a pipe-separated menu option path into a localized display name, falling back from the
 * most specific key to shorter ones.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
  public class FilterOptionToDisplayNameConverter : IValueConverter
  {
    private const string PREFIX = "FilterEditor_MenuItem_";
    public static FilterOptionToDisplayNameConverter Instance = new FilterOptionToDisplayNameConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null || value == System.Windows.DependencyProperty.UnsetValue || !(value is string))
      {
        return System.Windows.Data.Binding.DoNothing;
      }

      var hierarchyParts = ((string) value).Split('|');

      // Tries the longest prefix first: "A|B|C" checks FilterEditor_MenuItem_A_B_C, then
      // FilterEditor_MenuItem_A_B, then FilterEditor_MenuItem_A, and returns the first real
      // translation.
      for (var i = hierarchyParts.Length; i > 0; i--)
      {
        var key = PREFIX + hierarchyParts.Take(i).Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc += st : acc += "_" + st);
        // A missing translation comes back as the key wrapped in @ signs, so that value counts as
        // not found.
        var invalidLoc = "@" + key + "@";
        var loc = LocalizationManager.Instance.Localize(key) as string;

        if (loc != null && loc != invalidLoc)
        {
          return loc;
        }
      }

      // When no prefix has a translation, the lookup result for the full key is returned
      // unchanged.
      return LocalizationManager.Instance.Localize(PREFIX + hierarchyParts.Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc += st : acc += "_" + st));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
