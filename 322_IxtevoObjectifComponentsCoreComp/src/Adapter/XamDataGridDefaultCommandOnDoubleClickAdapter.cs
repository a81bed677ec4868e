using Infragistics.Controls.Grids;
using Infragistics.Windows.DataPresenter;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableSelectStateMachine;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class XamDataGridDefaultCommandOnDoubleClickAdapter : ExtendableSelectAdapter
    {
        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            var result = new BaseSemanticEventParams();

            // Only KeyDown and DoubleClick are handled; all other events get an empty parameter,
            // and base select handling is bypassed.
            if (semanticEvent == SemanticEvents.KeyDown)
            {
                result = this.CreateKeyDownEventParams(sender, e);
            }
            else if (semanticEvent == SemanticEvents.MouseDoubleClick || semanticEvent == SemanticEvents.PreviewMouseDoubleClick)
            {
                result = this.CreateMouseDoubleClickEventParamas(sender, e);
            }

            return result;
        }

        /// <summary>
        /// Create event params for selection on double click event of a XamDataGrid or XamTreeGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateMouseDoubleClickEventParamas(object sender, RoutedEventArgs e)
        {
            // Create semantic event parameter
            var result = CreateBaseParams<PreviewDoubleClickEventParams>(sender, e);

            // Try to get cell value presenter from original source element
            if (!(e.OriginalSource is FrameworkElement originalSource)) return result;

            // We do not want to toggle the row when we are double clicking textBlocks, they have their own mechanics.
            var textBlockControl = originalSource.TryFindParent<PlainTextTextBlock>();
            // A double-click in a plain text block returns without a sender view model, so the row
            // is not toggled and the text block handles it itself.
            if (textBlockControl != null)
            {
                return result;
            }

            // The record comes from the source's own DataContext first, then from the enclosing
            // cell presenter.
            var cellValuePresenter = originalSource.TryFindParent<CellValuePresenter>();

            // Try to get sender element from original source element
            var dataRecord = originalSource.DataContext as DataRecord != null ?
                originalSource.DataContext as DataRecord :
                (cellValuePresenter is  null ? null : cellValuePresenter.DataContext as DataRecord);

            // Exit method, if no data record exists
            if (dataRecord == null || (sender is ElementTreeGrid && (cellValuePresenter is null ? false : cellValuePresenter.IsInEditMode)))
                return result;

            // Set specific parameter members
            result.SenderViewModel = dataRecord.DataItem as ViewModel;
            // SenderViewModel stays null when the record's item is not a ViewModel.
            return result;
        }

        /// <summary>
        /// Create event params for selection on key down event of a XamDataGrid or XamTreeGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateKeyDownEventParams(object sender, RoutedEventArgs e)
        {
            // Create base parameter, set deep view model and exit method, if no view model exists
            var result = CreateBaseParams<KeyDownEventParams>(sender, e);

            // Set specific parameter members
            result.Key = ((KeyEventArgs)e).Key;

            // Try to get cell value presenter from original source element
            if (!(e.OriginalSource is FrameworkElement originalSource)) return result;
            // The record lookup works the same way as for double-click, but edit mode is not
            // checked for key presses.
            var cellValuePresenter = originalSource.TryFindParent<CellValuePresenter>();

            // Try to get sender element from original source element
            DataRecord dataRecord = originalSource.DataContext as DataRecord != null ? originalSource.DataContext as DataRecord : (
                cellValuePresenter is null ? null :
                cellValuePresenter.DataContext as DataRecord);

            // Exit method, if no data record exists
            if (dataRecord == null)
                return result;

            // Set specific parameter members
            result.SenderViewModel = dataRecord.DataItem as ViewModel;

            // Return result
            return result;
        }
    }
}
