/*
 * Commands that act on an activity difference view model: they remove the activity, create a
 * revision of it, show its history, reallocate its resources, or list its differing attributes.
 * Each CanExecute requires a CurrentActivity and adds its own condition, such as editability, an
 * Entity-kind id, the session's CreateRevisions flag or an Attribute difference. Most Execute
 * methods re-check the activity before acting. The remove and allocate commands build their
 * refresh list from the enclosing project plan and notify that plan after a synchronous operation.
 * The revision command instead takes its refresh list and async flag from its own overrides.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Enabled only for an existing, editable current activity; no service or session flag is
	/// consulted here.
	/// </summary>
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	public class ActivityDifferenceViewRemoveActivityCommand : ExecuteCmd<ActivityDifferenceViewModel>
	{
		#region ExecuteCmd<ActivityDifferenceViewModel> Members

		public override bool CanExecute(ActivityDifferenceViewModel contextViewModel)
		{
			return (contextViewModel != null) && (contextViewModel.CurrentActivity != null) && contextViewModel.CurrentActivity.IsEditable;
		}

		public override void Execute(ActivityDifferenceViewModel contextViewModel, object contextView)
		{
			// get activity
			var activityViewModel = contextViewModel.CurrentActivity;
			// Repeats the CanExecute guard, so a missing or read-only activity returns before any
			// lookup or operation.
			if (activityViewModel == null || !activityViewModel.IsEditable)
			{
				return;
			}

			// Get project plan view model
			var viewModelsToRefresh = new List<ViewModel>();
			bool parentIsProjectPlanViewModel;
			// The helper returns the project plan to refresh and reports through the out flag
			// whether that plan is the context's parent.
			var projectPlanViewModel = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(contextViewModel, out parentIsProjectPlanViewModel);
			if (projectPlanViewModel == null)
			{
				// Removal needs a project plan to notify, so a missing one raises an exception
				// here; the allocate command instead tolerates a missing plan.
				throw new System.NullReferenceException();
			}
			// The plan is queued for refresh only when it is not the parent; when it is the
			// parent, the list passed to ExecuteOperation stays empty.
			if (!parentIsProjectPlanViewModel)
			{
				viewModelsToRefresh.Add(projectPlanViewModel);
			}

			// execute operation
			ViewModelService.ExecuteOperation(
				ModelServiceId,
				OperationId,
				activityViewModel,
				activityViewModel,
				viewModelsToRefresh,
				false);

			// Runs after the synchronous operation (executeAsync false), so the plan is told about
			// changed children only once the removal has completed.
			ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModel);
		}

		protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";

		protected override string OperationId => "RemoveActivity";

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityDifferenceViewModel contextViewModel)
		{
			return new List<ViewModel>(new ViewModel[] { contextViewModel });
		}

		protected override bool GetExecuteAsync(ActivityDifferenceViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		#endregion
	}

	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ActivityDifferenceViewCreateRevisionCommand : ExecuteCmd<ActivityDifferenceViewModel>
	{
		#region ExecuteCmd<ActivityDifferenceViewModel> Members

		/// <summary>
		/// Besides an Entity-kind id and the base check, the session must allow revisions;
		/// SessionInfo is cast to ObjectifSessionInfo for that flag.
		/// </summary>
		public override bool CanExecute(ActivityDifferenceViewModel contextViewModel)
		{
			return (contextViewModel != null)
				&& (contextViewModel.CurrentActivity != null)
				&& (contextViewModel.CurrentActivity.EntityId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.Entity)
				&& base.CanExecute(contextViewModel)
				&& ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}

		public override void Execute(ActivityDifferenceViewModel contextViewModel, object contextView)
		{
			ActivityViewModel activityViewModel = contextViewModel.CurrentActivity;
			// Execute additionally returns early for a non-editable activity, which CanExecute
			// does not check.
			if (activityViewModel == null || !activityViewModel.IsEditable)
			{
				return;
			}

			try
			{
				// A wait cursor is forced for the duration of the operation; the finally block
				// resets it even if ExecuteOperation throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityDifferenceViewModel));

				var executeAsync = GetExecuteAsync(contextViewModel);
				// Unlike the remove command, the refresh list comes from the override, which holds
				// only the context view model.
				List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

				ViewModelService.ExecuteOperation(
					ModelServiceId,
					OperationId,
					activityViewModel,
					activityViewModel,
					viewModelsToRefresh,
					executeAsync);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

		protected override string OperationId => "CreateRevision";

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityDifferenceViewModel contextViewModel)
		{
			return new List<ViewModel>(new ViewModel[] { contextViewModel });
		}

		protected override bool GetExecuteAsync(ActivityDifferenceViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		#endregion
	}


	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ActivityDifferenceViewShowHistoryCommand : ViewModelCommand<ActivityDifferenceViewModel>
	{
		#region ViewModelCommand<ActivityDifferenceViewModel> Members
		/// <summary>
		/// The history needs a persisted activity and sessions that create revisions; editability
		/// is not required.
		/// </summary>
		public override bool CanExecute(ActivityDifferenceViewModel contextViewModel)
		{
			return (contextViewModel != null)
				&& base.CanExecute(contextViewModel)
				&& ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions
				&& (contextViewModel.CurrentActivity != null)
				&& (contextViewModel.CurrentActivity.EntityId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.Entity);
		}

		public override void Execute(ActivityDifferenceViewModel contextViewModel, object contextView)
		{
			ActivityViewModel activityViewModel = contextViewModel.CurrentActivity;
			// Like CanExecute, Execute only requires an activity; a read-only activity still opens
			// its history.
			if (activityViewModel == null)
			{
				return;
			}

			ViewModel projectPlanViewModel = null;
			// The plan is taken from the Gantt view model, which may be either of two difference
			// view model types; any other type leaves it null.
			ViewModel stuff = contextViewModel.GanttViewModel;
			if (stuff is ProjectPlanDifferenceViewModel)
			{
				projectPlanViewModel = (stuff as ProjectPlanDifferenceViewModel).CurrentProjectPlan;
			}
			else if (stuff is ActivityProjectPlanDifferenceViewModel)
			{
				projectPlanViewModel = (stuff as ActivityProjectPlanDifferenceViewModel).CurrentActivityProjectPlan;
			}

			// Without a plan context the history dialog cannot be filled, so the command silently
			// does nothing.
			if (projectPlanViewModel == null)
			{
				return;
			}

			// Queried at depth 0 for the activity, then given both the activity and plan as
			// context before it is shown.
			ActivityHistoryDialogModel dialogModel =
				ViewModelService.QueryViewModel<ActivityHistoryDialogModel>(activityViewModel, 0);
			dialogModel.ContextActivityViewModel = activityViewModel;
			dialogModel.ContextProjectPlanViewModel = projectPlanViewModel;
			ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
			// The dialog instance is removed from the factory after ShowDialog returns, whatever
			// the dialog's result.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
		}
		#endregion
	}

	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ActivityDifferenceViewAllocateResourcesCommand : ExecuteWithDialogCmd<ActivityDifferenceViewModel, ActivityResourceAllocationDialogModel>
	{
		public override bool CanExecute(ActivityDifferenceViewModel contextViewModel)
		{
			return (contextViewModel != null) && (contextViewModel.CurrentActivity != null) && contextViewModel.CurrentActivity.IsEditable;
		}

		public override void Execute(ActivityDifferenceViewModel contextViewModel, object contextView)
		{
			// get activity
			var activityViewModel = contextViewModel.CurrentActivity;
			if (activityViewModel == null || !activityViewModel.IsEditable)
			{
				return;
			}

			// Get project plan view model
			bool parentIsProjectPlanViewModel;
			// Same lookup as the remove command, but here a null plan is accepted and simply
			// leaves the refresh list empty.
			var projectPlanViewModel = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh
				(contextViewModel, out parentIsProjectPlanViewModel);
			var viewModelsToRefresh = new List<ViewModel>();
			if (projectPlanViewModel != null && !parentIsProjectPlanViewModel)
			{
				viewModelsToRefresh.Add(projectPlanViewModel);
			}

            // Query dialog model
            var dialogModel = new ActivityResourceAllocationDialogModel();
            // The dialog is bound to the activity and its owner, then filled by querying it to
            // DialogModelQueryDepth.
            dialogModel.Init(activityViewModel.EntityId, activityViewModel.OwnerEntityId);
            ViewModelService.QueryViewModel(dialogModel, DialogModelQueryDepth);

            // show view
            var closed = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
			// The resource change runs only when ShowDialog returns true; the dialog model itself
			// is passed as the operation's input.
			if (closed)
			{
                // remove dialog from farm
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);

                // execute operation
                ViewModelService.ExecuteOperation(
					ModelServiceId,
					OperationId,
					activityViewModel,
					dialogModel,
					viewModelsToRefresh,
					false);

				// Called after the synchronous operation, so the plan sees the updated resources.
				ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModel);
			}
		}

		protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";

		protected override string OperationId => "ChangeActivityResources";

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityDifferenceViewModel contextViewModel, ActivityResourceAllocationDialogModel inputViewModel) => new List<ViewModel>(new ViewModel[] { contextViewModel });

		protected override bool GetExecuteAsync(ActivityDifferenceViewModel contextViewModel, ActivityResourceAllocationDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);
	}

	/// <summary>
	/// Lists the attributes the comparison found different, each with its baseline and its current
	/// value. Only offered when the difference is between owner states.
	/// </summary>
	[CommandPosition(600)]
	public class ActivityDifferenceViewShowDifferencesCommand : ViewModelCommand<ActivityDifferenceViewModel>
	{
		#region ViewModelCommand<ActivityDifferenceViewModel> Members

		public override void Execute(ActivityDifferenceViewModel contextViewModel, object contextView)
		{
			// A null name list yields an empty message. Each name becomes one line; for example,
			// "Name" with baseline "A" and current "B" gives "Name: A -> B", and a missing
			// activity leaves its side empty.
			var differences = (contextViewModel.DifferentPropertyNames ?? new List<string>())
				.Select(propertyName => string.Format("{0}: {1} -> {2}", propertyName, contextViewModel.BaselineActivity?[propertyName], contextViewModel.CurrentActivity?[propertyName]));
			// Lines are joined with the platform newline, and the box is titled with the localized
			// command name.
			ViewModelService.ViewService.ShowMessageBox(string.Join(System.Environment.NewLine, differences), Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(Name), contextView);
		}

		public override bool CanExecute(ActivityDifferenceViewModel contextViewModel)
		{
			// Offered only for attribute differences, since only those carry property names to
			// compare.
			return (contextViewModel != null) && base.CanExecute(contextViewModel) && (contextViewModel.DifferenceKind == DifferenceKind.Attribute);
		}

		#endregion
	}
}
