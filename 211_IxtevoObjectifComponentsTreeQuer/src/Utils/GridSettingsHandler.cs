/*
 * Saves and restores a grid's column layout (key, width, index, hidden flag) and an optional
 * overall grid width as a serialized string on a settings view model. The field used depends on
 * the current device kind: desktop uses one field and every other kind uses the mobile one.
 * GetSettings builds a GridSettings object from the columns, serializes it into that field and
 * returns the same settings model in a one-element array. ApplySettings reads the same field back,
 * deserializes it and pushes the stored values onto the columns whose key matches. Both methods
 * swallow every exception.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils
{
    public static class GridSettingsHandler
    {
        /// <summary>
        /// Overload without a grid width, so the stored Width is null; a later ApplySettings with a
        /// callback will pass that null to it.
        /// </summary>
        public static IEnumerable<ViewModel> GetSettings(ViewModel model, IEnumerable<GridColumnViewModel> gridColumns, CustomizedViewTypeSettingsViewModel settingsViewModel)
        {
            return GetSettings(model, null, gridColumns, settingsViewModel);
        }

        /// <summary>
        /// Returns an empty sequence when settingsViewModel is null or when any step throws, for
        /// example when gridColumns is null. Otherwise it returns the passed settingsViewModel,
        /// with one of its two fields overwritten.
        /// </summary>
        public static IEnumerable<ViewModel> GetSettings(ViewModel model, double? gridWidth, IEnumerable<GridColumnViewModel> gridColumns, CustomizedViewTypeSettingsViewModel settingsViewModel)
        {
            if (settingsViewModel == null)
                return Enumerable.Empty<ViewModel>();

            try
            {
                var gridSettings = new Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings.GridSettings();

                gridSettings.Width = gridWidth;
                gridSettings.ColumnSettings = new List<CoreComponent.CoreViewDatas.Settings.GridColumnSetting>();

                // Each column is copied in enumeration order; columns that share a key are kept as
                // separate entries.
                foreach (var column in gridColumns)
                {
                    gridSettings.ColumnSettings.Add(
                            new Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings.GridColumnSetting(column.Key,
                                        column.ColumnWidth, column.Index, column.IsHidden));
                }

                // Only the field for the current device kind is overwritten and the other keeps
                // its earlier value, so desktop and mobile layouts are stored independently.
                if (Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.DeviceKind == Components.CoreComponent.CoreViewDatas.Enumerations.DeviceKind.Desktop)
                {
                    settingsViewModel.GridSettings = gridSettings.Serialize();
                }
                else
                {
                    settingsViewModel.GridSettingsMobile = gridSettings.Serialize();
                }

                return new CustomizedViewTypeSettingsViewModel[] { settingsViewModel };
            }
            catch
            {
                return Enumerable.Empty<ViewModel>();
            }
        }

        public static void ApplySettings(IEnumerable<GridColumnViewModel> gridColumns, CustomizedViewTypeSettingsViewModel settingsViewModel)
        {
            ApplySettings(gridColumns, settingsViewModel, null);
        }

        /// <summary>
        /// setGridWidth may be null, in which case any stored width is ignored and only the columns
        /// are updated.
        /// </summary>
        public static void ApplySettings(IEnumerable<GridColumnViewModel> gridColumns, CustomizedViewTypeSettingsViewModel settingsViewModel, Action<double?> setGridWidth)
        {
            if (settingsViewModel == null)
                return;
            // An exception ends the method silently, and columns already processed keep their new
            // values.
            try
            {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings.GridSettings gridSettings = null;
                // Reads the same device-specific field that GetSettings writes, so a layout saved
                // on desktop is not applied on a mobile device.
                if (Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.DeviceKind == Components.CoreComponent.CoreViewDatas.Enumerations.DeviceKind.Desktop)
                {
                    gridSettings = CoreComponent.CoreViewDatas.Settings.GridSettings.CreateFromSerializedString(settingsViewModel.GridSettings);
                }
                else
                {
                    gridSettings = CoreComponent.CoreViewDatas.Settings.GridSettings.CreateFromSerializedString(settingsViewModel.GridSettingsMobile);
                }

                // A null result leaves both the grid width and the columns unchanged.
                if (gridSettings == null)
                    return;

                // The width is applied before the columns and is passed even when the stored Width
                // is null.
                if (setGridWidth != null)
                    setGridWidth(gridSettings.Width);

                foreach (var gridColumnSetting in gridSettings.ColumnSettings)
                {
                    // A stored setting whose key matches no current column is skipped; when keys
                    // repeat, only the first matching column is updated.
                    GridColumnViewModel gridColumn = gridColumns.FirstOrDefault(col => col.Key == gridColumnSetting.ColumnKey);

                    if (gridColumn != null)
                    {
                        gridColumn.SetIndex(gridColumnSetting.Index);
                        gridColumn.SetIsHidden(gridColumnSetting.IsHidden);

                        // A missing width, or one of 20 or less, keeps the column's current width.
                        // For example, a stored 15 is ignored and a stored 120 is applied.
                        if (gridColumnSetting.Width != null && gridColumnSetting.Width > 20)
                        {
                            gridColumn.SetColumnWidth(gridColumnSetting.Width);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }

}
