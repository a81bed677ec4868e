/*
 * Tells whether a related-selection icon applies. With parameter "Relationship", it is true only
 * for the Relationship kind. With any other string parameter, it is true for every kind except
 * Relationship. A null value or parameter, or one of the wrong type, gives false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{

  /// <summary>
  /// converts the RelatedSelectionKind enum to a bool.
  /// </summary>
  public class RelatedIconToBoolConverter : IValueConverter
  {
    public static RelatedIconToBoolConverter Instance =
        new RelatedIconToBoolConverter();

    //---------------------------------------------------------------------
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null || parameter == null)
      {
        return false;
      }

      RelatedSelectionKind kind = RelatedSelectionKind.Default;
      string param = string.Empty;

      try
      {
        // A value that cannot be unboxed as RelatedSelectionKind, or a parameter that is not a
        // string, throws here and yields false.
        kind = (RelatedSelectionKind)value;
        param = (string)parameter;
      }
      catch (Exception)
      {
        return false;
      }

      if (param == "Relationship")
      {
        return kind == RelatedSelectionKind.Relationship;
      }

      // For example, parameter "Scheduling" gives true for kind Scheduling and false for
      // Relationship; the parameter text is never compared with the kind's name.
      return kind != RelatedSelectionKind.Relationship;


    }

    //---------------------------------------------------------------------
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
