/*
 * Turns an EntityIdKind binding value into a bool for one-way bindings. The result is true only
 * for the Entity kind, and also true for any value that is not an EntityIdKind, including null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{

  /// <summary>
  /// converts the EntityIdKind enum to a bool.
  /// </summary>
  public class EntityIdKindToBoolConverter : IValueConverter
  {
    public static EntityIdKindToBoolConverter Instance =
        new EntityIdKindToBoolConverter();

    //---------------------------------------------------------------------
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is EntityIdKind)
      {
        return ((EntityIdKind)value) == EntityIdKind.Entity;
      }
      else
      {
        // A null or foreign value counts as true, so it is never treated like a non-Entity kind.
        return true;
      }
    }
    //---------------------------------------------------------------------
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
