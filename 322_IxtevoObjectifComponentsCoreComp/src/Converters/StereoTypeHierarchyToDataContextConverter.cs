/*
 * Turns a stereotype hierarchy string into the cached stereotype object from
 * StereoTypeCacheHelper, for use as a DataContext. A non-string value is passed on as null, and
 * only one-way bindings are supported.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class StereoTypeHierarchyToDataContextConverter : IValueConverter
  {
    public static StereoTypeHierarchyToDataContextConverter Instance =
       new StereoTypeHierarchyToDataContextConverter();

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return StereoTypeCacheHelper.GetCachedStereoType(value as string);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
