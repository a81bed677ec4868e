/*
 * Decides whether a related-selection icon is visible. With parameter "Relationship", it is
 * Visible only for the Relationship kind. With any other string parameter, it is Visible for every
 * kind except Relationship. A null value or parameter, or one of the wrong type, collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{

  /// <summary>
  /// converts the RelatedSelectionKind enum to a visibility.
  /// </summary>
  public class RelatedIconToVisibilityConverter : IValueConverter
  {
    public static RelatedIconToVisibilityConverter Instance =
        new RelatedIconToVisibilityConverter();

    //---------------------------------------------------------------------
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null || parameter == null)
      {
        return Visibility.Collapsed;
      }

      RelatedSelectionKind kind = RelatedSelectionKind.Default;
      string param = string.Empty;

      try
      {
        // A value that cannot be unboxed as RelatedSelectionKind, or a parameter that is not a
        // string, throws here and yields Collapsed.
        kind = (RelatedSelectionKind)value;
        param = (string)parameter;
      }
      catch (Exception)
      {
        return Visibility.Collapsed;
      }

      if (param == "Relationship")
      {
        return kind == RelatedSelectionKind.Relationship ? Visibility.Visible : Visibility.Collapsed;
      }

      // For example, parameter "Reference" shows the icon for kinds Default, Scheduling and
      // Reference alike, and hides it only for Relationship.
      return kind != RelatedSelectionKind.Relationship ? Visibility.Visible : Visibility.Collapsed;


    }

    //---------------------------------------------------------------------
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
