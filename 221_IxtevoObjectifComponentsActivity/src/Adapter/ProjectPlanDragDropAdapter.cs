/*
 * Adapts the shared drag-drop event parameters to a project-plan tree grid whose rows are
 * GanttChartItem objects wrapping view models in Tag. A left-button press sets
 * OriginalSourceIsComboBox on the params when the cell is being edited or sits outside the "Name"
 * column. A mouse move over the grid hands the selected row's view model on as the drag payload.
 * Drop targets come from the data context under the pointer.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Adapter
{
	public class ProjectPlanDragDropAdapter : ExtendableDragDropAdapter
	{
		protected override BaseSemanticStateMachine.BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
		{
			var eventParams = base.CreatePreviewLeftButtonDownParams(sender, e);
			var viewPreviewLeftButtonDownEventParams = eventParams as ExtendableDragDropStateMachine.ViewPreviewLeftButtonDownEventParams;
			if (viewPreviewLeftButtonDownEventParams != null)
			{
				var originalSourceDependencyObject = e.OriginalSource as DependencyObject;
				if (originalSourceDependencyObject != null)
				{
					var dataGridCell = originalSourceDependencyObject.TryFindParent<DataGridCell>();
					if (dataGridCell != null)
					{
						var dataGridUnboundColumn = dataGridCell.Column as DataGridUnboundColumn;
						if (dataGridUnboundColumn != null && dataGridUnboundColumn.ColumnViewModel != null)
						{
							// Only a non-editing cell in the column keyed "Name" leaves the flag
							// unset. For example, a click in an editing Name cell or in any other
							// column sets it.
							if (dataGridCell.IsEditing || dataGridUnboundColumn.ColumnViewModel.Key != "Name")
							{
								viewPreviewLeftButtonDownEventParams.OriginalSourceIsComboBox = true;
							}
						}
					}
				}
			}

			return eventParams;
		}

		protected override BaseSemanticStateMachine.BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
		{
			var mouseMoveEventParams = (ExtendableDragDropStateMachine.ViewMouseMoveEventParams)base.CreateMouseMoveParams(sender, e);

			// Moves whose Source is not a DataTreeGrid keep the base parameters unchanged.
			if (!(e.Source is DataTreeGrid))
			{
				return mouseMoveEventParams;
			}

			var eventArgs = e as MouseEventArgs;
			if (eventArgs != null)
			{
				if (eventArgs.LeftButton == MouseButtonState.Pressed)
				{
					// A drag on a column header, or on any element inside one, gets an empty
					// DragViewModels list instead of row data.
					if (e.OriginalSource is DataGridColumnHeader)
					{
						mouseMoveEventParams.DragViewModels = new List<ViewModel>();
						return mouseMoveEventParams;
					}
					else if (((DependencyObject)e.OriginalSource).TryFindParent<DataGridColumnHeader>() != null)
					{
						mouseMoveEventParams.DragViewModels = new List<ViewModel>();
						return mouseMoveEventParams;
					}
				}
			}

			var dataTreeGrid = e.Source as DataTreeGrid;
			// With no selected cells there is nothing to drag, so the base parameters are
			// returned.
			if (dataTreeGrid.SelectedCells.Count == 0)
			{
				return mouseMoveEventParams;
			}

			var dataGridRow = dataTreeGrid.ItemContainerGenerator.ContainerFromItem(dataTreeGrid.SelectedItem) as DataGridRow;
			if (dataGridRow != null)
			{
				// A row in edit mode returns the base parameters, so a mouse move during text
				// editing produces no drag payload.
				if (dataGridRow.IsEditing)
				{
					return mouseMoveEventParams;
				}
			}

			var ganttChartItem = dataTreeGrid.SelectedItem as GanttChartItem;
			if (ganttChartItem != null)
			{
				// The payload always holds exactly one entry, the selected item's Tag cast to
				// ViewModel, which is null when the Tag is not a ViewModel.
				mouseMoveEventParams.DragViewModels = new List<ViewModel>() { ganttChartItem.Tag as ViewModel };
			}

			return mouseMoveEventParams;
		}

		protected override ViewModel GetTargetViewModel(RoutedEventArgs e)
		{
			if (e == null)
			{
				return null;
			}

			var originalSource = e.OriginalSource as FrameworkElement;
			if (originalSource == null)
			{
				return null;
			}

			ViewModel targetViewModel = null;
			// Gantt rows wrap their view model in Tag. Other elements are tried as a ViewModel
			// directly, and anything else gives null.
			var ganttChartItem = originalSource.DataContext as GanttChartItem;
			if (ganttChartItem != null)
			{
				targetViewModel = ganttChartItem.Tag as ViewModel;
			}
			else
			{
				targetViewModel = originalSource.DataContext as ViewModel;
			}

			return targetViewModel;
		}
	}
}
