/*
 * Code-behind for a grid of remote service authentications. It handles Delete-key removal of the
 * selected entries, with confirmation, and right-click selection of a single row. The key handler
 * takes the grid from its sender and delegates to static helpers. GetSelectedItems extracts the
 * bound view models, and GetMessageBoxCaption and GetMessageBoxQuestionCaption pick the singular
 * or plural localized texts by the item count. The grid captured in the Loaded handler is used
 * only by the right-click handler. Exceptions from the key handler are reported to ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Resources.Views
{
    public partial class RemoteServiceAuthenticationsPane
    {
        /// <summary>
        /// The Multiple keys are used when more than one item is selected and the Single keys when
        /// exactly one is.
        /// </summary>
        private const string DeleteMultipleCaptionLocalizationKey = "RestApiConfigurationViewModel_MsgBoxCaption_DeleteConfigurations";
        private const string DeleteMultipleQuestionLocalizationKey = "RestApiConfigurationViewModel_MsgBoxQuestion_DeleteConfigurations";
        private const string DeleteSingleCaptionLocalizationKey = "RestApiConfigurationViewModel_MsgBoxCaption_DeleteConfiguration";
        private const string DeleteSingleQuestionLocalizationKey = "RestApiConfigurationViewModel_MsgBoxQuestion_DeleteConfiguration";

        /// <summary>
        /// Set by RemoteAuthenticationsDataGrid_Loaded and read only by the right-click handler,
        /// which returns while it is null.
        /// </summary>
        private XamDataGrid _remoteAuthenticationsDataGrid;

        private void RemoteAuthenticationsDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _remoteAuthenticationsDataGrid = sender as XamDataGrid;
        }

        private void RemoteAuthenticationXamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The key is checked first, so every other key returns before any grid or
                // data-context work.
                if (e.Key != Key.Delete)
                {
                    return;
                }

                var remoteAuthenticationDataGrid = sender as XamDataGrid;
                if (remoteAuthenticationDataGrid == null)
                {
                    return;
                }

                // Deletion requires the grid to be bound to a
                // RemoteServiceAuthenticationsPaneModel.
                if (remoteAuthenticationDataGrid.DataContext is RemoteServiceAuthenticationsPaneModel == false)
                {
                    return;
                }

                List<RemoteServiceAuthenticationViewModel> selectedItems = GetSelectedItems(remoteAuthenticationDataGrid);
                // The count is computed once and passed to both text helpers; the plural question
                // receives it as its format argument.
                long selectedItemsCount = selectedItems.Count;

                // The delete is abandoned when nothing is selected or when any selected entry
                // lacks delete access, so only fully permitted selections proceed.
                if (selectedItemsCount == 0 || selectedItems.Any(artifactMapping => artifactMapping.HasDeleteAccessKind == false))
                {
                    return;
                }

                string caption = GetMessageBoxCaption(selectedItemsCount);
                string question = GetMessageBoxQuestionCaption(selectedItemsCount, selectedItems);

                // A declined confirmation returns without deleting anything.
                if (!ViewModelService.ViewService.Confirm(question, caption, null))
                {
                    return;
                }

                ViewModelService.DeleteViewModels(selectedItems);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_remoteAuthenticationsDataGrid == null)
            {
                return;
            }

            var dataRecordPresenter = sender as RecordPresenter;
            if (dataRecordPresenter == null)
            {
                return;
            }

            _remoteAuthenticationsDataGrid.SelectedItems.Records.Clear();
            _remoteAuthenticationsDataGrid.SelectedItems.Records.Add(dataRecordPresenter.Record);
            _remoteAuthenticationsDataGrid.ActiveRecord = dataRecordPresenter.Record;
        }

        /// <summary>
        /// Skips selected records that are not DataRecords, and bound items that are not
        /// RemoteServiceAuthenticationViewModel, so the list can be shorter than the selection.
        /// </summary>
        private static List<RemoteServiceAuthenticationViewModel> GetSelectedItems(XamDataGrid xamDataGrid)
        {
            return xamDataGrid.SelectedItems.Records.OfType<DataRecord>()
                              .Select(cur => cur.DataItem)
                              .OfType<RemoteServiceAuthenticationViewModel>()
                              .ToList();
        }

        /// <summary>
        /// A count of 1 gives the singular caption; anything above 1 gives the plural one.
        /// </summary>
        private static string GetMessageBoxCaption(long selectedItemsCount)
        {
            if (selectedItemsCount > 1)
            {
                return Localize(DeleteMultipleCaptionLocalizationKey);
            }

            return Localize(DeleteSingleCaptionLocalizationKey);
        }

        /// <summary>
        /// Example: with 4 selected items, the plural question is formatted with 4; with 1 item,
        /// the singular question is formatted with that item's Name.
        /// </summary>
        private static string GetMessageBoxQuestionCaption(long selectedItemsCount, List<RemoteServiceAuthenticationViewModel> selectedItems)
        {
            if (selectedItemsCount > 1)
            {
                return string.Format(Localize(DeleteMultipleQuestionLocalizationKey), selectedItemsCount);
            }

            // Index 0 exists here because the key handler returns before calling this method when
            // the list is empty.
            return string.Format(Localize(DeleteSingleQuestionLocalizationKey), selectedItems[0].Name);
        }

        /// <summary>
        /// A single wrapper so that every text in this pane is resolved through
        /// LocalizationService.
        /// </summary>
        private static string Localize(string key)
        {
            return LocalizationService.Localize(key);
        }
    }
}
