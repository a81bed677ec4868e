/*
 * Stores and edits grid column layouts for requirement backlog and scheduling views as a
 * serialized GridSettings string in a settings view model's ColumnSettings property.
 * CreateSettings snapshots the live columns into that string, and GetGridSettings parses it back.
 * GetColumnWidths and GetGridColumnSetting read from the parsed form, while SetColumnWidth does a
 * read-modify-write that may first rebuild the string from the live columns. CreateSettings,
 * GetColumnWidths and SetColumnWidth each come as two overloads with the same logic, one for the
 * backlog package settings model and one for the scheduling activity settings model. Failures are
 * swallowed and become empty results, null or an unchanged string.
 */
using System;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using System.Linq;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    public class BacklogGridSettingsHandler
    {
        /// <summary>
        /// Passes no width to the full overload, so the stored grid width stays null.
        /// </summary>
        public static IEnumerable<ViewModel> CreateSettings(IEnumerable<GridColumnViewModel> gridColumns, RequirementsBacklogPackageSettingsViewModel settingsViewModel)
        {
            return CreateSettings(null, gridColumns, settingsViewModel);
        }

        /// <summary>
        /// Writes one GridColumnSetting per column with its key, width, index and hidden flag,
        /// serializes them into settingsViewModel.ColumnSettings, and returns that same view model
        /// as a one-item sequence. A null settings model returns an empty sequence and writes
        /// nothing. A null gridColumns makes the foreach throw, and the catch turns that into an
        /// empty sequence with ColumnSettings untouched.
        /// </summary>
        public static IEnumerable<ViewModel> CreateSettings(double? gridWidth, IEnumerable<GridColumnViewModel> gridColumns, RequirementsBacklogPackageSettingsViewModel settingsViewModel)
        {
            if (settingsViewModel == null)
            {
                return Enumerable.Empty<ViewModel>();
            }

            try
            {
                var metadata = new GridSettings();

                metadata.Width = gridWidth;

                metadata.ColumnSettings = new List<GridColumnSetting>();

                foreach (var column in gridColumns)
                {
                    metadata.ColumnSettings.Add(new GridColumnSetting(column.Key, column.ColumnWidth, column.Index, column.IsHidden));
                }

                // The string is assigned only after every column has been copied, so an exception
                // in the loop or in Serialize keeps the previous value.
                settingsViewModel.ColumnSettings = metadata.Serialize();

                return new[] { settingsViewModel };
            }

            catch (Exception)
            {
                return Enumerable.Empty<ViewModel>();
            }
        }

        public static IEnumerable<ViewModel> CreateSettings(IEnumerable<GridColumnViewModel> gridColumns, RequirementsSchedulingActivitySettingsViewModel settingsViewModel)
        {
            return CreateSettings(null, gridColumns, settingsViewModel);
        }

        /// <summary>
        /// Follows the same steps as the package overload, but writes into the scheduling activity
        /// settings model instead.
        /// </summary>
        public static IEnumerable<ViewModel> CreateSettings(double? gridWidth, IEnumerable<GridColumnViewModel> gridColumns, RequirementsSchedulingActivitySettingsViewModel settingsViewModel)
        {
            if (settingsViewModel == null)
            {
                return Enumerable.Empty<ViewModel>();
            }

            try
            {
                var metadata = new GridSettings();

                metadata.Width = gridWidth;

                metadata.ColumnSettings = new List<GridColumnSetting>();

                foreach (var column in gridColumns)
                {
                    metadata.ColumnSettings.Add(new GridColumnSetting(column.Key, column.ColumnWidth, column.Index, column.IsHidden));
                }

                settingsViewModel.ColumnSettings = metadata.Serialize();

                return new[] { settingsViewModel };
            }

            catch (Exception)
            {
                return Enumerable.Empty<ViewModel>();
            }
        }

        /// <summary>
        /// A null string returns null without any parsing. A parse that throws or yields null also
        /// returns null, so callers cannot tell an absent layout from an unreadable one.
        /// </summary>
        public static GridSettings GetGridSettings(string columnSettings)
        {
            if (columnSettings == null)
            {
                return null;
            }

            try
            {
                GridSettings settings = null;
                settings = GridSettings.CreateFromSerializedString(columnSettings);

                if (settings == null)
                    return null;

                return settings;
            }
            catch (Exception)
            {
                return null;
            }
            
        }

        /// <summary>
        /// Builds a fresh map from column key to stored width, and that width may itself be null. A
        /// null model, a null string or unparseable settings all give an empty map. When a key
        /// repeats, the first entry wins: a stored Name=100 followed by Name=150 gives {Name: 100}.
        /// </summary>
        public static Dictionary<string, double?> GetColumnWidths(RequirementsBacklogPackageSettingsViewModel settingsViewModel)
        {
            Dictionary<string, double?> result = new Dictionary<string, double?>();

            if (settingsViewModel == null)
            {
                return result;
            }

            if (settingsViewModel.ColumnSettings == null)
            {
                return result;
            }

            var gridSettings = GetGridSettings(settingsViewModel.ColumnSettings);

            if (gridSettings == null)
            {
                return result;
            }

            foreach (var column in gridSettings.ColumnSettings)
            {
                if (!result.ContainsKey(column.ColumnKey))
                {
                    result.Add(column.ColumnKey, column.Width);
                }
            }

            return result;
        }
        /// <summary>
        /// Does the same lookup for the scheduling activity settings model.
        /// </summary>
        public static Dictionary<string, double?> GetColumnWidths(RequirementsSchedulingActivitySettingsViewModel settingsViewModel)
        {
            Dictionary<string, double?> result = new Dictionary<string, double?>();

            if (settingsViewModel == null)
            {
                return result;
            }

            if (settingsViewModel.ColumnSettings == null)
            {
                return result;
            }

            var gridSettings = GetGridSettings(settingsViewModel.ColumnSettings);

            if (gridSettings == null)
            {
                return result;
            }

            foreach (var column in gridSettings.ColumnSettings)
            {
                if (!result.ContainsKey(column.ColumnKey))
                {
                    result.Add(column.ColumnKey, column.Width);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first stored setting whose key equals columnKey under case-sensitive ordinal
        /// comparison. It returns null when the model is null, when the string is null or
        /// unparseable, or when no key matches.
        /// </summary>
        public static GridColumnSetting GetGridColumnSetting(RequirementsBacklogPackageSettingsViewModel settingsViewModel, string columnKey)
        {
            if (settingsViewModel == null)
            {
                return null;
            }

            var gridSettings = GetGridSettings(settingsViewModel.ColumnSettings);

            if (gridSettings == null)
            {
                return null;
            }

            return gridSettings.ColumnSettings.FirstOrDefault(gc => gc.ColumnKey.Equals(columnKey));
        }

        /// <summary>
        /// Changes one column's stored width for a package grid by parsing, editing and
        /// reserializing ColumnSettings, with the live columns taken from parentModel.
        /// </summary>
        public static void SetColumnWidth(ViewModel parentModel, RequirementsBacklogPackageSettingsViewModel settingsViewModel, double columnWidth, string columnKey)
        {
            if (settingsViewModel == null)
            {
                return;
            }

            // This is null when parentModel is none of the types that GetPackageGridColumns knows.
            var gridColumns = GetPackageGridColumns(parentModel);

            // A null, empty or non-"xml" string is first replaced by a fresh snapshot of the live
            // columns. CreateSettings' return value is ignored because its effect is the write
            // into settingsViewModel.ColumnSettings. If that snapshot fails, the old string stays
            // and may fail to parse below, which ends the call.
            if (settingsViewModel.ColumnSettings == null)
            {
                CreateSettings(gridColumns, settingsViewModel);
            }
            else if (settingsViewModel.ColumnSettings == "")
            {
                CreateSettings(gridColumns, settingsViewModel);
            }

            else if (!settingsViewModel.ColumnSettings.Contains("xml"))
            {
                CreateSettings(gridColumns, settingsViewModel);
            }

            var gridSettings = GetGridSettings(settingsViewModel.ColumnSettings);

            if (gridSettings == null)
            {
                return;
            }

            // An unknown key is appended with index 0 and not hidden; a known key only has its
            // width changed.
            var columnToUpdate = gridSettings.ColumnSettings.FirstOrDefault(gcs => gcs.ColumnKey.Equals(columnKey));

            if (columnToUpdate == null)
            {
                gridSettings.ColumnSettings.Add(new GridColumnSetting(columnKey, columnWidth, 0, false));
            }
            else
            {
                columnToUpdate.Width = columnWidth;
            }

            // Walks backwards so that removing an entry does not shift the ones still to visit.
            // Settings whose key is not among the live columns are dropped, except Icon and
            // AdditionalInformationButton. For example, stored [Icon, Name, Old] with live columns
            // [Name] leaves [Icon, Name]. A columnKey just added above is also dropped if it is
            // not a live column.
            for (int i = gridSettings.ColumnSettings.Count - 1; i >= 0; --i)
            {
                var setting = gridSettings.ColumnSettings[i];

                if (!(setting.ColumnKey.Equals("Icon"))
                    && !(setting.ColumnKey.Equals("AdditionalInformationButton")))
                {
                    var column = gridColumns.FirstOrDefault(gc => gc.Key.Equals(setting.ColumnKey));

                    if (column == null)
                    {
                        gridSettings.ColumnSettings.Remove(setting);
                    }
                }
            }

            // A serialization failure is ignored, and ColumnSettings keeps whatever it held before
            // this point, including any snapshot written above.
            try
            {
                settingsViewModel.ColumnSettings = gridSettings.Serialize();
            }

            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Does the same read-modify-write for the scheduling activity grid, with the live columns
        /// taken from GetActivityGridColumns.
        /// </summary>
        public static void SetColumnWidth(ViewModel parentModel, RequirementsSchedulingActivitySettingsViewModel settingsViewModel, double columnWidth, string columnKey)
        {
            if (settingsViewModel == null)
            {
                return;
            }

            var gridColumns = GetActivityGridColumns(parentModel);

            if (settingsViewModel.ColumnSettings == null)
            {
                CreateSettings(gridColumns, settingsViewModel);
            }
            else if (settingsViewModel.ColumnSettings == "")
            {
                CreateSettings(gridColumns, settingsViewModel);
            }

            else if (!settingsViewModel.ColumnSettings.Contains("xml"))
            {
                CreateSettings(gridColumns, settingsViewModel);
            }

            var gridSettings = GetGridSettings(settingsViewModel.ColumnSettings);

            if (gridSettings == null)
            {
                return;
            }

            var columnToUpdate = gridSettings.ColumnSettings.FirstOrDefault(gcs => gcs.ColumnKey.Equals(columnKey));

            if (columnToUpdate == null)
            {
                gridSettings.ColumnSettings.Add(new GridColumnSetting(columnKey, columnWidth, 0, false));
            }
            else
            {
                columnToUpdate.Width = columnWidth;
            }

            for (int i = gridSettings.ColumnSettings.Count - 1; i >= 0; --i)
            {
                var setting = gridSettings.ColumnSettings[i];

                if (!(setting.ColumnKey.Equals("Icon"))
                    && !(setting.ColumnKey.Equals("AdditionalInformationButton")))
                {
                    var column = gridColumns.FirstOrDefault(gc => gc.Key.Equals(setting.ColumnKey));

                    if (column == null)
                    {
                        gridSettings.ColumnSettings.Remove(setting);
                    }
                }
            }

            try
            {
                settingsViewModel.ColumnSettings = gridSettings.Serialize();
            }

            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Maps the parent view model to its package-level columns: GridColumns for the
        /// requirements and domain backlogs, PackageGridColumns for backlog scheduling, and null
        /// for any other type. The is checks run in order, so the first matching type decides.
        /// </summary>
        private static IEnumerable<GridColumnViewModel> GetPackageGridColumns(ViewModel parentModel)
        {
            if (parentModel is RequirementsBacklogViewModel)
            {
                return (parentModel as RequirementsBacklogViewModel).GridColumns;
            }

            else if (parentModel is DomainBacklogViewModel)
            {
                return (parentModel as DomainBacklogViewModel).GridColumns;
            }

            else if (parentModel is RequirementsBacklogSchedulingViewModel)
            {
                return (parentModel as RequirementsBacklogSchedulingViewModel).PackageGridColumns;
            }

            return null;
        }
        /// <summary>
        /// Maps the parent view model to its activity columns: ActivityGridColumns for backlog
        /// scheduling, GridColumns for requirements scheduling, and null for any other type.
        /// </summary>
        private static IEnumerable<GridColumnViewModel> GetActivityGridColumns(ViewModel parentModel)
        {
            if (parentModel is RequirementsBacklogSchedulingViewModel)
            {
                return (parentModel as RequirementsBacklogSchedulingViewModel).ActivityGridColumns;
            }

            else if (parentModel is RequirementsSchedulingViewModel)
            {
                return (parentModel as RequirementsSchedulingViewModel).GridColumns;
            }

            return null;
        }
    }
}
