/*
 * Carries a routed event raised with a data grid as source, capturing the grid's active cell at
 * creation so handlers can supply an editor control for it.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions
{
    using Infragistics.Windows.DataPresenter;
    using System.Windows;
    using System.Windows.Controls;

    public class RequestAdorningEditorRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// A null grid or one with no active cell leaves AdornedCell null.
        /// </summary>
        public RequestAdorningEditorRoutedEventArgs(DataPresenterBase dataGrid) :
            base(XamDataGridBehavior.RequestAdorningEditorEvent, dataGrid)
        {
            if (dataGrid == null)
            {
                return;
            }

            if (dataGrid.ActiveCell == null)
            {
                return;
            }

            this.AdornedCell = dataGrid.ActiveCell;
        }

        public Cell AdornedCell { get; private set; }

        /// <summary>
        /// Set by handlers; nothing here validates it.
        /// </summary>
        public Control AdorningEditor { get; set; }

        public bool IsCellValueBeingEdited
        {
            // A cell in edit mode whose data is unchanged still yields false.
            get { return this.AdornedCell != null && this.AdornedCell.IsInEditMode && this.AdornedCell.IsDataChanged; }
        }
    }
}
