/*
 * Stores user story board column widths as a serialized GridSettings string on
 * UserStoryBoardInstanceSettingsViewModel. CreateSettings writes fresh settings in which every
 * given column is hidden and has no width. GetGridSettings parses the string back, returning null
 * on any failure. GetColumnWidths builds a key-to-width map from the parsed settings.
 * SetColumnWidth first resets the string to the four default columns when it is null, empty, or
 * has no "xml" in it. It then updates or adds one column and serializes the result again.
 * Exceptions are swallowed throughout, so failures show up as null, empty results or unchanged
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    /// <summary>
    ///     The BacklogGridSettingsHandler is handling the user story board columns
    /// </summary>
    public class BacklogGridSettingsHandler
    {
        /// <summary>
        /// Same as the overload below with no grid width.
        /// </summary>
        public static IEnumerable<ViewModel> CreateSettings(IEnumerable<string> gridColumns, UserStoryBoardInstanceSettingsViewModel settingsViewModel)
        {
            return CreateSettings(null, gridColumns, settingsViewModel);
        }

        /// <summary>
        /// On success returns a one-element array holding the updated settingsViewModel. Returns an
        /// empty sequence for null settings, or when anything throws; a null gridColumns, for
        /// example, fails in the foreach.
        /// </summary>
        public static IEnumerable<ViewModel> CreateSettings(double? gridWidth, IEnumerable<string> gridColumns, UserStoryBoardInstanceSettingsViewModel settingsViewModel)
        {
            if (settingsViewModel == null)
            {
                return Enumerable.Empty<ViewModel>();
            }

            try
            {
                var gridSettings = new GridSettings();
                gridSettings.Width = gridWidth;
                gridSettings.ColumnSettings = new List<GridColumnSetting>();
                foreach (var column in gridColumns)
                {
                    // Every column starts with no width, version 0, and hidden.
                    gridSettings.ColumnSettings.Add(new GridColumnSetting(column, width: null, version: 0, isVisible: false));
                }

                // Replaces any earlier settings string completely.
                settingsViewModel.UserStoryBoardColumnSettings = gridSettings.Serialize();
                return new UserStoryBoardInstanceSettingsViewModel[] { settingsViewModel };
            }
            catch (Exception ex)
            {
            }

            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Returns null for a null string, for a parse exception, or when parsing yields null.
        /// </summary>
        public static GridSettings GetGridSettings(string columnSettings)
        {
            if (columnSettings == null)
            {
                return null;
            }

            try
            {
                GridSettings? gridSettings = null;
                gridSettings = GridSettings.CreateFromSerializedString(columnSettings);

                if (gridSettings == null)
                {
                    return null;
                }

                return gridSettings;
            }
            catch (Exception ex)
            {
            }

            return null;
        }


        /// <summary>
        ///     Returns all column widths of a setting
        /// </summary>
        /// <param name="settingsViewModel">The column settings</param>
        /// <returns>The column widths as a dictionary with the column key and the column width</returns>
        public static Dictionary<string, double?> GetColumnWidths(UserStoryBoardInstanceSettingsViewModel settingsViewModel)
        {
            // Stays empty when there are no settings, no stored string, or the string cannot be
            // parsed.
            Dictionary<string, double?> columnWidths = new Dictionary<string, double?>();

            if (settingsViewModel == null)
            {
                return columnWidths;
            }

            if (settingsViewModel.UserStoryBoardColumnSettings == null)
            {
                return columnWidths;
            }

            GridSettings? gridSettings = GetGridSettings(settingsViewModel.UserStoryBoardColumnSettings);

            if (gridSettings == null)
            {
                return columnWidths;
            }

            foreach (var s in gridSettings.ColumnSettings)
            {
                // Duplicate keys keep the first width. For example, ("Icon", 20) followed by
                // ("Icon", 30) gives Icon = 20.
                if (!columnWidths.ContainsKey(s.ColumnKey))
                {
                    columnWidths.Add(s.ColumnKey, s.Width);
                }
            }

            return columnWidths;
        }

        public static void SetColumnWidth(ViewModel parentModel, UserStoryBoardInstanceSettingsViewModel settingsViewModel, double columnWidth, string columnKey)
        {
            if (settingsViewModel == null)
            {
                return;
            }
            var gridColumns = GetUserStoryBoardColumnKeys();

            if (settingsViewModel.UserStoryBoardColumnSettings == null)
            {
                CreateSettings(gridColumns, settingsViewModel);
            }
            else if (settingsViewModel.UserStoryBoardColumnSettings == string.Empty || !settingsViewModel.UserStoryBoardColumnSettings.Contains("xml"))
            {
                CreateSettings(gridColumns, settingsViewModel);
            }

            var gridSettings = GetGridSettings(settingsViewModel.UserStoryBoardColumnSettings);

            if (gridSettings == null)
            {
                return;
            }

            // Exact, case-sensitive match on the column key.
            var columnSettings = gridSettings.ColumnSettings.FirstOrDefault(gcs => gcs.ColumnKey.Equals(columnKey));

            if (columnSettings == null)
            {
                // add new column
                gridSettings.ColumnSettings.Add(new GridColumnSetting(columnKey, columnWidth, version: 0, isVisible: false));
            }
            else
            {
                columnSettings.Width = columnWidth;
            }

            try
            {
                // If serialization throws, the previous settings string stays in place.
                settingsViewModel.UserStoryBoardColumnSettings = gridSettings.Serialize();
            }
            catch (Exception ex)
            {
            }
        }

        private static IEnumerable<string> GetUserStoryBoardColumnKeys()
        {
            // The four default column keys, rebuilt on each call.
            var gridColumns = new List<string>() { "Icon", "RequirementName", "AssociatedProjectUsersFormatted", "AdditionalInformationButton" };
            return gridColumns;
        }
    }
}
