/*
 * Code-behind for a resource dictionary that holds an access-token data grid. The grid's Loaded
 * handler caches the grid, and the right-click handler needs that cached grid to make the clicked
 * row the only selected and active record. The Delete-key handler collects the selected token view
 * models and asks for confirmation before it hands them to ViewModelService for deletion.
 * Exceptions raised while handling a key go to ErrorProvider and do not propagate.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for AccessTokensViewDataTemplate.xaml
    /// </summary>
    public partial class AccessTokensViewDataTemplate : ResourceDictionary
    {
        /// <summary>
        /// Set only by AccessTokensDataGrid_Loaded and null until then, so right clicks do nothing
        /// before the grid has loaded; if several grids load, it holds the most recent one.
        /// </summary>
        Infragistics.Windows.DataPresenter.XamDataGrid _accessTokensDataGrid;
        public AccessTokensViewDataTemplate()
        {
            this.InitializeComponent();
        }

        private void AccessTokensDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // The as-cast stores null when the sender is not a XamDataGrid, which turns off the
            // right-click selection.
            this._accessTokensDataGrid = sender as Infragistics.Windows.DataPresenter.XamDataGrid;
        }

        private void XamDataGrid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                Infragistics.Windows.DataPresenter.XamDataGrid dataGrid = sender as Infragistics.Windows.DataPresenter.XamDataGrid;
                if (dataGrid == null)
                {
                    return;
                }

                if (e.Key == Key.Delete)
                {
                    // Only selected DataRecords whose DataItem is an AccessTokenViewModel are
                    // kept; any other selected record is silently dropped.
                    List<AccessTokenViewModel> selectedViewModelsToDelete = dataGrid.SelectedItems.Records.OfType<Infragistics.Windows.DataPresenter.DataRecord>().Select(cur => cur.DataItem).OfType<AccessTokenViewModel>().ToList();

                    // All or nothing: an empty selection, or a single token without delete access,
                    // cancels the whole deletion and no dialog is shown.
                    if (!selectedViewModelsToDelete.Any() || selectedViewModelsToDelete.Any(elem => !(elem).HasDeleteAccessKind))
                    {
                        return;
                    }

                    string confirmationTitle;
                    string confirmationMessage;


                    // More than one token uses the multi-target text with the count as its
                    // argument, so three tokens format the count 3. One token uses the
                    // single-target text with that token's Name.
                    if (selectedViewModelsToDelete.Count() > 1)
                    {
                        confirmationTitle = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                        confirmationMessage = string.Format(LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_MultiTarget"), selectedViewModelsToDelete.Count());
                    }
                    else
                    {
                        confirmationTitle = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                        confirmationMessage = string.Format(LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_SingleTarget"), selectedViewModelsToDelete.First().Name);
                    }

                    // Deletion runs only when the user confirms; on refusal nothing changes.
                    if (ViewModelService.ViewService.Confirm(confirmationMessage, confirmationTitle, null))
                    {
                        ViewModelService.DeleteViewModels(selectedViewModelsToDelete);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from localization, confirmation or deletion is recorded here
                // instead of escaping the key handler.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // break if the associated data grid is null
            if (this._accessTokensDataGrid == null)
            {
                return;
            }

            Infragistics.Windows.DataPresenter.RecordPresenter recordPresenter = sender as Infragistics.Windows.DataPresenter.RecordPresenter;
            if (recordPresenter == null)
            {
                return;
            }
            // Select the record corresponding to the record presenter
            this._accessTokensDataGrid.SelectedItems.Records.Clear();
            // The selection is cleared first, so after a right click exactly this record is
            // selected, even if other rows were selected before.
            this._accessTokensDataGrid.SelectedItems.Records.Add(recordPresenter.Record);

            // Defines the active record of the grid
            this._accessTokensDataGrid.ActiveRecord = recordPresenter.Record;
        }

    }
}
