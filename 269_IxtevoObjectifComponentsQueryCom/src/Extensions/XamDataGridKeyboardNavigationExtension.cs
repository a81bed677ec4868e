/*
 * Handles Home and End on a XamDataGrid by moving the selection to its first or last top-level
 * record. The key handler ignores senders that are not grids and cells being edited.
 * SetTopRecordActive or SetLowestRecordActive then picks the record. SetRecordActive moves the
 * IsSelected and IsActive flags from the current row view model to the new one and scrolls the new
 * record into view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Extensions
{
    public static class XamDataGridKeyboardNavigationExtension
    {
        public static void FlatXamDataGridOnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!(sender is XamDataGrid xamDataGrid))
                {
                    return;
                }

                // A cell in edit mode keeps Home and End for its own editor, so the grid handler
                // steps aside.
                if (xamDataGrid.ActiveCell != null && xamDataGrid.ActiveCell.IsInEditMode)
                {
                    return;
                }

                switch (e.Key)
                {
                    case Key.Home:
                        SetTopRecordActive(xamDataGrid);
                        // Marking the event handled keeps later handlers from processing the same
                        // Home key after the record change.
                        e.Handled = true;
                        break;
                    case Key.End:
                        SetLowestRecordActive(xamDataGrid);
                        e.Handled = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed navigation does not leave the
                // key event as an exception.
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        static void SetTopRecordActive(XamDataGrid xamDataGrid)
        {
            var recordToActivate = xamDataGrid.Records.FirstOrDefault();
            if (recordToActivate == null)
            {
                return;
            }

            SetRecordActive(xamDataGrid, recordToActivate);
        }

        static void SetLowestRecordActive(XamDataGrid xamDataGrid)
        {
            var recordToActivate = xamDataGrid.Records.LastOrDefault();
            if (recordToActivate == null)
            {
                return;
            }

            SetRecordActive(xamDataGrid, recordToActivate);
        }

        /// <summary>
        /// Only the row view model flags change here; ActiveRecord is not assigned. If the target
        /// is not a DataRecord over a RowViewModel, the old row is still cleared and nothing
        /// becomes active.
        /// </summary>
        static void SetRecordActive(XamDataGrid xamDataGrid, Record newActiveRecord)
        {
            // If current active Record is DataRecord init deactivate...
            if (xamDataGrid.ActiveRecord is DataRecord dataRecord &&
                dataRecord.DataItem is RowViewModel rowViewModel)
            {
                rowViewModel.IsSelected = false;
                rowViewModel.IsActive = false;
            }

            // Activate or view selected Record
            if (newActiveRecord is DataRecord selectedDataRecord &&
                selectedDataRecord.DataItem is RowViewModel selectedRowViewModel)
            {
                selectedRowViewModel.IsSelected = true;
                selectedRowViewModel.IsActive = true;
                xamDataGrid.BringRecordIntoView(selectedDataRecord);
            }
        }
    }
}
