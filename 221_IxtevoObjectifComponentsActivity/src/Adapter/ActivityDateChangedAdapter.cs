/*
 * Turns a preview left-button release on a Gantt chart grid into event parameters for the activity
 * date-change state machine. Any other semantic event gets empty base parameters. The grid's data
 * context must be a GanttChartItem. Its Tag gives the edited activity, and the top of that
 * activity's parent chain is attached as the root view model.
 */
using System.Windows;
using System.Windows.Controls;
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Adapter
{
	internal class ActivityDateChangedAdapter : BaseAdapter
	{
		public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
		{
			var eventParams = new BaseSemanticStateMachine.BaseSemanticEventParams();

			// Only the button release carries activity data, because it ends a date edit on the
			// chart.
			if (semanticEvent == SemanticEvents.PreviewMouseLeftButtonUp)
			{
				eventParams = CreatePreviewLeftButtonUpParams(sender, e);
			}

			return eventParams;
		}

		private BaseSemanticStateMachine.BaseSemanticEventParams CreatePreviewLeftButtonUpParams(object sender, RoutedEventArgs e)
		{
			var eventParams = CreateBaseParams<ActivityDateChangedStateMachine.PreviewLeftButtonUpEventParams>(sender, e);

			var grid = sender as Grid;
			// If the sender is not a Grid, or no activity is found, the params are still returned
			// with only the base fields filled.
			if (grid != null)
			{
				var ganttChartItem = grid.DataContext as GanttChartItem;
				if (ganttChartItem != null)
				{
					var editedActivityViewModel = GetEditedActivityViewModel(ganttChartItem);
					if (editedActivityViewModel != null)
					{
						eventParams.ChangedActivityViewModel = editedActivityViewModel;
						eventParams.RootViewModel = DetectRootViewModel(editedActivityViewModel);
					}
				}
			}

			return eventParams;
		}

		private ActivityViewModel GetEditedActivityViewModel(GanttChartItem ganttChartItem)
		{
			if (ganttChartItem.Tag is ActivityViewModel)
			{
				return ganttChartItem.Tag as ActivityViewModel;
			}

			// A difference row yields its current activity only when it is editable, so the
			// comparison side never counts as changed.
			if (ganttChartItem.Tag is ActivityDifferenceViewModel)
			{
				var activityDifferenceViewModel = (ActivityDifferenceViewModel)ganttChartItem.Tag;
				if (activityDifferenceViewModel.IsEditable)
				{
					return activityDifferenceViewModel.CurrentActivity;
				}
			}

			return null;
		}

		private ViewModel DetectRootViewModel(ActivityViewModel activityViewModel)
		{
			ViewModel rootViewModel = activityViewModel.ParentViewModel;
			// The loop climbs ParentViewModel links until it reaches a view model with no parent.
			while (rootViewModel.ParentViewModel != null)
			{
				rootViewModel = rootViewModel.ParentViewModel;
			}
			return rootViewModel;
		}
	}
}
