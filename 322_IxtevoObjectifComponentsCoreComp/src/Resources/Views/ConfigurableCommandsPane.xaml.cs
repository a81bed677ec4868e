/*
 * Code-behind for a pane whose data grid lists configurable commands. It toggles the grid's filter
 * bar, keeps each row's view model IsSelected flag in step with the grid selection, and makes a
 * right-click select only the clicked row. On the Delete key it asks for a localized confirmation
 * and then deletes the selected commands. That path reads the selection through GetSelectedItems,
 * picks singular or plural texts from the count, and passes the items to
 * ViewModelService.DeleteViewModels. Any exception there goes to ErrorProvider instead of leaving
 * the key handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Views
{
    public partial class ConfigurableCommandsPane : ContentPaneContainer
	{
        /// <summary>
        /// Resource keys looked up through LocalizationService; the plural pair is used when more
        /// than one row is selected, the singular pair otherwise.
        /// </summary>
        private const string DeleteMultipleCaptionLocalizationKey = "ConfigurableCommandsPane_DeleteExtensionCommands_Caption";
        private const string DeleteMultipleQuestionLocalizationKey = "ConfigurableCommandsPane_DeleteExtensionCommands_Question";
        private const string DeleteSingleCaptionLocalizationKey = "ConfigurableCommandsPane_DeleteExtensionCommand_Caption";
        private const string DeleteSingleQuestionLocalizationKey = "ConfigurableCommandsPane_DeleteExtensionCommand_Question";

        public ConfigurableCommandsPane()
		{
			InitializeComponent();
		}

        private void ToggleFilterRow(object sender, RoutedEventArgs e)
        {
            if (ConfigurableCommandsDataGrid == null)
            {
                return;
            }

            // Reads the attached filter-bar flag and writes its inverse, so each call flips the
            // bar; the cast assumes the property holds a bool.
            bool newValue = !(bool)ConfigurableCommandsDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            ConfigurableCommandsDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, newValue);
        }

        private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Delete)
                {
                    return;
                }

                XamDataGrid xamDataGrid = sender as XamDataGrid;

                if (xamDataGrid == null)
                {
                    return;
                }

                // Only acts when the grid is bound to the pane's own model, so a grid with any
                // other data context ignores Delete.
                if (!(xamDataGrid.DataContext is ConfigurableCommandsPaneModel))
                {
                    return;
                }

                List<IConfigurableCommandsPaneCommandView> selectedElements = GetSelectedItems(xamDataGrid);

                long itemsCount = selectedElements.Count;

                // Deletion is all-or-nothing: if nothing is selected, or any selected row lacks
                // delete access, no prompt appears and nothing is removed.
                if (itemsCount == 0 || selectedElements.Any(elem => !elem.HasDeleteAccessKind))
                {
                    return;
                }

                string caption = GetMessageBoxCaption(itemsCount);
                // itemsCount is at least 1 here, so the singular branch always has a first element
                // to read its Name from.
                string question = GetMessageBoxQuestion(itemsCount, selectedElements);

                if (!ViewModelService.ViewService.Confirm(question, caption))
                {
                    return;
                }

                DeleteItems(selectedElements);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        private static void DeleteItems(List<IConfigurableCommandsPaneCommandView> selectedElements)
        {
            // OfType drops any selected item that is not a ViewModel, so only those reach
            // DeleteViewModels.
            ViewModelService.DeleteViewModels(selectedElements.OfType<ViewModel>().ToList());
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ConfigurableCommandsDataGrid == null)
            {
                return;
            }

            RecordPresenter recordPresenter = sender as RecordPresenter;

            if (recordPresenter == null)
            {
                return;
            }

            // Replaces the whole selection with the right-clicked record and makes it active, so a
            // following context action targets that row rather than an earlier multi-selection.
            ConfigurableCommandsDataGrid.SelectedItems.Records.Clear();
            ConfigurableCommandsDataGrid.SelectedItems.Records.Add(recordPresenter.Record);
            ConfigurableCommandsDataGrid.ActiveRecord = recordPresenter.Record;
        }

        private static List<IConfigurableCommandsPaneCommandView> GetSelectedItems(XamDataGrid xamDataGrid)
        {
            // Records that are not DataRecord (for example group rows) are skipped, and data items
            // not implementing the command view interface are dropped.
            return xamDataGrid.SelectedItems.Records.OfType<DataRecord>()
                .Select(cur => cur.DataItem)
                .OfType<IConfigurableCommandsPaneCommandView>()
                .ToList();
        }

        private void XamDataGrid_OnSelectedItemsChanging(object sender, SelectedItemsChangingEventArgs e)
        {
            XamDataGrid xamDataGrid = sender as XamDataGrid;
            if (xamDataGrid == null)
            {
                return;
            }

            // Clearing the old selection before marking the new one means a record present in both
            // ends up with IsSelected true.
            SetRecordSelection(xamDataGrid.SelectedItems.Records, false);
            SetRecordSelection(e.NewSelection.Records, true);
        }

        private void SetRecordSelection(SelectedRecordCollection records, bool isSelected)
        {
            foreach (Record item in records)
            {
                if (item.IsDataRecord)
                {
                    var dataRecord = item as DataRecord;
                    if (dataRecord != null)
                    {
                        var viewModel = dataRecord.DataItem as ViewModel;
                        if (viewModel != null)
                        {
                            viewModel.IsSelected = isSelected;
                        }
                    }
                }
            }
        }

        private static string GetMessageBoxCaption(long selectedItemsCount)
        {
            // A count of 0 or 1 picks the singular caption; for example, 3 selected rows give the
            // plural caption.
            return selectedItemsCount <= 1 ? Localize(DeleteSingleCaptionLocalizationKey) : Localize(DeleteMultipleCaptionLocalizationKey);
        }

        private static string GetMessageBoxQuestion(long selectedItemsCount, List<IConfigurableCommandsPaneCommandView> selectedItems)
        {
            // For 3 rows the plural text is formatted with the number 3; for one row the singular
            // text is formatted with that command's Name.
            return selectedItemsCount > 1
                ? string.Format(Localize(DeleteMultipleQuestionLocalizationKey), selectedItemsCount)
                : string.Format(Localize(DeleteSingleQuestionLocalizationKey), selectedItems[0].Name);
        }

        private static string Localize(string key)
        {
	        var result = LocalizationService.Localize(key);
			return result;
        }
    }
}
