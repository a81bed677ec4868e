/*
 * Extension methods that read and write the RTF value of one hierarchical query grid cell through
 * two operations of the hierarchical query grid service. Each call builds a
 * HierarchicalQueryRTFCellValueViewModel that identifies the cell by row, source entity and
 * column. The cell-based update builds this model and delegates to the model-based overload.
 * Missing inputs return quietly, and an exception from the service is caught and reported as an
 * error message through OutputProvider instead of being rethrown.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils
{
    /// <summary>
    /// Provides extension methods to handle RTF cell values independently of the service operations.
    /// </summary>
    public static class PlainTextRtfCellValueService
    {
        /// <summary>
        /// Service and operation identifiers shared by QueryRtfColumnValue and both
        /// UpdateRtfColumnValue overloads.
        /// </summary>
        private static readonly string ServiceId = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService";
        private static readonly string QueryRtfValueOperationId = "QueryRtfColumnValue";
        private static readonly string UpdateRtfColumnValueOperationId = "UpdateRtfColumnValue";

        /// <summary>
        /// Passed unchanged to OutputProvider.AddMessage when the matching operation throws.
        /// </summary>
        private static readonly string RTFValueQuery_FailedMessage = "_MESSAGE_|PlainTextRtfCellValueService_Error_RTFValueQuery_Failed";
        private static readonly string RTFValueUpdate_FailedMessage = "_MESSAGE_|PlainTextRtfCellValueService_Error_RTFValueUpdate_Failed";

        /// <summary>
        /// Queries the RTF cell value <paramref name="cellValueViewModel"/> of the
        /// <paramref name="columnViewModel"/>.
        /// </summary>
        /// <returns><c>null</c> in case, of an error and a
        /// non <c>null</c> <see cref="HierarchicalQueryRTFCellValueViewModel"/> otherwise. It
        /// contains the queried RTF text.</returns>
        public static HierarchicalQueryRTFCellValueViewModel QueryRtfColumnValue(
            this CellValueViewModel cellValueViewModel, ColumnViewModel columnViewModel)
        {
            // Null cell or column yields null without any message, just like a failed query.
            if (cellValueViewModel == null) return null;
            if (columnViewModel == null) return null;

            // The cell must sit directly in a HierarchicalQueryRowViewModel, because the row's
            // EntityId is one of the three ids that locate the value.
            var rowViewModel = cellValueViewModel.ParentViewModel as HierarchicalQueryRowViewModel;
            if (rowViewModel == null) return null;

            // Row, source entity and column ids together identify the single cell whose RTF text
            // is requested.
            var rtfCellValueViewModel = new HierarchicalQueryRTFCellValueViewModel
                                            {
                                                RowEntityId = rowViewModel.EntityId,
                                                SourceEntityId = cellValueViewModel.SourceEntityId,
                                                ColumnEntityId = columnViewModel.EntityId
                                            };
            // Initialized as a new view model keyed by the cell's source entity before it is sent
            // to the service.
            rtfCellValueViewModel.InitNew(cellValueViewModel.SourceEntityId);

            try
            {
                // The same model goes in both as the operation target and as the context; a result
                // of any other type becomes null through the `as` cast.
                return ViewModelService.ExecuteOperation(
                    ServiceId,
                    QueryRtfValueOperationId,
                    rtfCellValueViewModel,
                    rtfCellValueViewModel,
                    new List<ViewModel>()) as HierarchicalQueryRTFCellValueViewModel;
            }
            catch
            {
                // Every exception is swallowed here, so callers see only null and can tell failure
                // apart from no result only through the error message.
                OutputProvider.Instance.AddMessage(MessageType.Error, RTFValueQuery_FailedMessage);
                return null;
            }
        }

        /// <summary>
        /// Updates the RTF cell value <paramref name="cellValueViewModel"/> of the
        /// <paramref name="columnViewModel"/> with the new value <paramref name="rtfValue"/>.
        /// </summary>
        public static void UpdateRtfColumnValue(
            this CellValueViewModel cellValueViewModel, ColumnViewModel columnViewModel, string rtfValue)
        {
            // Same guards as in the query, but with nothing to return, so invalid input is simply
            // ignored.
            if (cellValueViewModel == null) return;
            if (columnViewModel == null) return;

            var rowViewModel = cellValueViewModel.ParentViewModel as HierarchicalQueryRowViewModel;
            if (rowViewModel == null) return;

            // Carries the new RTF text along with the three ids that identify the cell.
            var rtfCellValueViewModel = new HierarchicalQueryRTFCellValueViewModel
                                            {
                                                RowEntityId = rowViewModel.EntityId,
                                                SourceEntityId = cellValueViewModel.SourceEntityId,
                                                ColumnEntityId = columnViewModel.EntityId,
                                                RTFValue = rtfValue
                                            };
            rtfCellValueViewModel.InitNew(cellValueViewModel.SourceEntityId);
            // Delegates to the model-based overload, which performs the service call and handles
            // its failure.
            UpdateRtfColumnValue(rtfCellValueViewModel);
        }

        /// <summary>
        /// Updates the RTF cell value of the given <paramref name="rtfCellValueViewModel"/>.
        /// </summary>
        public static void UpdateRtfColumnValue(
            this HierarchicalQueryRTFCellValueViewModel rtfCellValueViewModel)
        {
            // Allows callers that already hold the RTF cell model to update it directly.
            if (rtfCellValueViewModel == null) return;

            try
            {
                // The operation's result is discarded; only a thrown exception is observed.
                ViewModelService.ExecuteOperation(
                    ServiceId,
                    UpdateRtfColumnValueOperationId,
                    rtfCellValueViewModel,
                    rtfCellValueViewModel,
                    new List<ViewModel>());
            }
            catch
            {
                // A failed update is reported but not rethrown, so the caller continues as if the
                // update had run.
                OutputProvider.Instance.AddMessage(MessageType.Error, RTFValueUpdate_FailedMessage);
            }
        }
    }
}
