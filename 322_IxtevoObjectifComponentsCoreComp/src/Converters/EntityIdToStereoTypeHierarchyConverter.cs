/*
 * Maps an EntityId to the stereotype hierarchy that the workspace menu cache holds for its
 * StereoTypeId, for one-way bindings. Null ids and ids without a stereotype leave the target
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class EntityIdToStereoTypeHierarchyConverter : IValueConverter
  {
    public static EntityIdToStereoTypeHierarchyConverter Instance =
        new EntityIdToStereoTypeHierarchyConverter();

    #region IValueConverter Members

    public object Convert(object value, Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
    {
      EntityId entityId = value as EntityId;

      if (entityId == null || entityId.StereoTypeId == null)
      {
        // Binding.DoNothing keeps the target's current value instead of clearing it, so a null id
        // or a missing StereoTypeId does not overwrite what is shown.
        return Binding.DoNothing;
      }

      return ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(entityId.StereoTypeId);
    }

    public object ConvertBack(object value, Type targetType,
        object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
