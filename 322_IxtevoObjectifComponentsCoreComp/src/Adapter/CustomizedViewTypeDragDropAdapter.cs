using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.Grids;
using Infragistics.Collections;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.DragDropStateMachine;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using System.Windows;
using System.Windows.Controls;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    /// <summary>
    /// DragDropAdapter for a XamGrid that takes the dragged view models from the selected rows and cells
    /// </summary>
    public class CustomizedViewTypeDragDropAdapter : ExtendableDragDropAdapter
    {
        /// <inheritdoc />
        protected override BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            // Base parameters are built first; the grid-specific logic below only refines them.
            var parameter = (ViewMouseMoveEventParams)base.CreateMouseMoveParams(sender, e);

            // Ensure that only certain providers are allowed to SupportDragDrop. Currently: XamGrid only
            if (e.Source is XamGrid)
            {
                // Dragging from an edit box is reported as text editing, and no drag view models
                // are set on the parameter.
                if (e.OriginalSource is TextBox)
                {
                    parameter.OriginalSourceIsTextBoxBase = true;
                    return parameter;
                }

                var grid = e.Source as XamGrid;
                var previouslySelectedRows = grid.GetPreviouslySelectedRows();
                var selectedCells = grid.SelectionSettings.SelectedCells;
                IEnumerable<ViewModel> dragViewModels;

                var previousViewModels = GetSelectedViewModels(previouslySelectedRows.Select(cur => cur.Data));
                var cellViewModels = GetSelectedViewModels(selectedCells.Select(cur => cur.Row.Data));

                // One clicked cell inside a multi-row selection means the user is dragging the
                // whole selection, so the earlier row selection is restored and dragged.
                if (selectedCells.Count == 1 && previouslySelectedRows.Count() > 1 &&
                    previouslySelectedRows.Any(row => row.Cells.Contains(selectedCells.First())))
                {
                    var selectedRows = previouslySelectedRows.ToList();
                    if (selectedRows.Count > 1)
                    {
                        foreach (var selectedRow in selectedRows)
                        {
                            grid.SelectionSettings.SelectedRows.Add(selectedRow);
                        }
                    }
                    dragViewModels = previousViewModels;
                }
                else
                {
                    dragViewModels = cellViewModels;
                }

                var cellControl = (e.OriginalSource as DependencyObject).FindVisualAncestor<CellControl>();
                var mouseOverRow = cellControl?.Cell != null ? cellControl.Cell.Row : null;

                // The drag content is attached only when the pointer is over a selected row or a
                // row with a selected cell; otherwise nothing from the grid is dragged.
                if (mouseOverRow != null)
                {
                    if (previouslySelectedRows.Any(r => r == mouseOverRow) || selectedCells.Any(cell => cell.Row == mouseOverRow))
                    {
                        parameter.DragViewModels = dragViewModels;
                    }
                }
            }

            return parameter;
        }

        /// <summary>
        /// Gets a list of the underlying viewmodels 
        /// </summary>
        /// <param name="dataObjects"></param>
        /// <returns>A <see cref="List{T}"/> with the underlying <see cref="ViewModel"/> objects</returns>
        private static List<ViewModel> GetSelectedViewModels(IEnumerable<object> dataObjects)
        {
            // A null source gives an empty list, never null.
            if (dataObjects == null)
            {
                return new List<ViewModel>();
            }
            // due to the fact that the selected cells are only from the common cells the viewmodels may appear
            // multiple times if there is more than one property of the viewmodel in a column (e.g. designation and designation language)
            return dataObjects.OfType<ViewModel>().Distinct().Where(vm => vm.ViewModelState != ViewModelState.Deleted).ToList();
        }
    }
}
