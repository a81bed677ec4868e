/*
 * Removes the link from an activity action node to the activity it calls by clearing the node's
 * called-activity id, then hands the changed view model to the view model service to update and
 * query back.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
	[CommandPositionAttribute(1800)]
	public class ActivityActionNodeViewDeleteActivityCallCommand : UpdateViewCmd<ActivityActionNodeViewModel>
	{
		/// <summary>
		/// Enabled only when there is a node with an activity element, and that element currently
		/// references a called activity.
		/// </summary>
		public override bool CanExecute(ActivityActionNodeViewModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return false;
			}

			if (contextViewModel.ActivityElement == null)
			{
				return false;
			}

			return contextViewModel.ActivityElement.CalledModelActivityId != null;
		}

		public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
		{
			if (contextViewModel != null)
			{
				UpdateViewModel(contextViewModel, ViewModelService.ExecuteAsyncByDefault);
			}

		}

		public override void UpdateViewModel(ActivityActionNodeViewModel contextViewModel, bool executeAsync)
		{
			if (contextViewModel != null)
			{
				// Setting the id to null is what removes the call; the service call that follows
				// saves the change and refreshes this same view model.
				contextViewModel.ActivityElement.CalledModelActivityId = null;
				ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync);
			}
		}
	}
}
