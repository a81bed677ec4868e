/*
 * Two commands for activity editing. One adds the resources picked in a selection dialog to the
 * resource list of an activity dialog. The other creates an activity under a pattern view model.
 * Before that dialog is shown, it loads resource time intervals for a window around the new
 * activity's dates and recalculates those dates.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	#region ActivityDialog view commands

	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent] // This ensures that the command cannot be executed in transactions. That prevents sporadic serialization errors
	public class ActivityDialogActivityResourcesViewAddActivityResourceCommand : UpdateViewWithDialogCmd<ActivityDialogActivityResourcesViewModel, AssignActivityResourcesDialogModel>
	{
		/// <summary>
		/// The selection dialog is built from the context: its entity id, the project's default
		/// daily working time, the activity name and the resources still available.
		/// </summary>
		public override AssignActivityResourcesDialogModel QueryDialog(ActivityDialogActivityResourcesViewModel contextViewModel)
		{
			var dialogModel = new AssignActivityResourcesDialogModel();
			dialogModel.InitNew(contextViewModel.EntityId);
			dialogModel.ProjectDefaultWorkingTimePerDay = contextViewModel.ProjectDefaultWorkingTimePerDay;
			dialogModel.ActivityName = contextViewModel.GetActivityName();
			dialogModel.InitAvailableActivityResources(contextViewModel, true);

			return dialogModel;
		}

		public override void UpdateDialogModel(ActivityDialogActivityResourcesViewModel contextViewModel, AssignActivityResourcesDialogModel dialogModel, bool executeAsync)
		{
			// Nothing is created or notified when no resource was ticked.
			if (!dialogModel.SelectedActivityResources.Where(resource => resource.IsSelected).Any())
			{
				return;
			}

			// The flag is raised for the whole batch of item creations and cleared once every
			// selected resource has been copied.
			contextViewModel.CommandIsUpdatingResources = true;
			foreach (var selectedActivityResource in dialogModel.SelectedActivityResources.Where(resource => resource.IsSelected))
			{
				// Each ticked resource becomes a new item that carries over its working time,
				// unit, group, user, request, project, name and pattern flag.
				ActivityDialogActivityResourceViewModel newActivityResource = contextViewModel.CreateItemInActivityResources(isNew: true);
				newActivityResource.PlannedWorkingTime = selectedActivityResource.PlannedWorkingTime;
				newActivityResource.PlannedWorkingTimeUnit = selectedActivityResource.PlannedWorkingTimeUnit;
				newActivityResource.ProjectGroupId = selectedActivityResource.ProjectGroupId;
				newActivityResource.ProjectUserId = selectedActivityResource.ProjectUserId;
				newActivityResource.ResourceRequestId = selectedActivityResource.ResourceRequestId;
				newActivityResource.ProjectId = selectedActivityResource.ProjectId;
				newActivityResource.Name = selectedActivityResource.Name;
				newActivityResource.IsPatternResource = selectedActivityResource.IsPatternResource;
			}

			contextViewModel.CommandIsUpdatingResources = false;

			// After the batch, an enclosing activity dialog is told its resources changed;
			// otherwise a top-most form dialog gets a property change for ActivityResources; if
			// neither applies, nothing is notified.
			if (contextViewModel.ParentViewModel is ActivityDialogModel activityDialogModel)
			{
				activityDialogModel.ResourcesChanged();
			}
			else if (contextViewModel.TopMostViewModel is FormDialogModel formDialogModel)
			{
				formDialogModel.DataPropertyChanged("ActivityResources");
			}
		}

		public override bool CanExecute(ActivityDialogActivityResourcesViewModel contextViewModel)
		{
			// Resources cannot be added to a composite activity that schedules automatically.
			if (contextViewModel.IsCompositeActivityWithAutomaticScheduling())
			{
				return false;
			}
			// Enabled while more resources are available than assigned; for example, 5 available
			// and 5 assigned gives false.
			return contextViewModel.AvailableActivityResources.Count > contextViewModel.ActivityResources.Count();
		}
	}
	#endregion

	#region Activity view extension commands

	[CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
	[CommandPosition(100)]
	public class PatternViewExtensionCreateActivityCommand
		: CreateViewWithDialogCmd<ViewModel, ActivityDialogModel, PatternActivityViewModel>
	{
		/// <summary>
		/// Whether this create is redirected to another command is decided by the shared extension
		/// for the "Activity" kind.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			return DefaultCommandExtension
				.IsCreateViewModelCommandRedirected(
					contextViewModel,
					contextViewModel.EntityId,
					"Activity",
					areModifierKeysPressed,
					out redirectionCommand);
		}

		/// <summary>
		/// New activities are created in the pattern's AdditionalChildren collection.
		/// </summary>
		public PatternViewExtensionCreateActivityCommand() : base("AdditionalChildren")
		{
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, ActivityDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Query a new ActivityDialogModel and show it as a dialog
			var dialogModel = ViewModelService.InitViewModel<ActivityDialogModel>(contextViewModel, DialogModelQueryDepth);

			// query activity resources time intervals from one week before start to one week after end
			var activityResourceTimeIntervalRequestViewModel = new ActivityResourceTimeIntervalRequestViewModel();
			// The window spans one week before the start to one week after the end; for a start on
			// the 10th and an end on the 20th, it runs from the 3rd to the 27th.
			activityResourceTimeIntervalRequestViewModel.Init(dialogModel.EntityId, dialogModel.OwnerEntityId);
			activityResourceTimeIntervalRequestViewModel.FromDate = dialogModel.StartDate.Subtract(new System.TimeSpan(7, 0, 0, 0));
			activityResourceTimeIntervalRequestViewModel.ToDate = dialogModel.EndDate.AddDays(7);
			// Only resources with a project user id are requested; group or request-only resources
			// are skipped.
			activityResourceTimeIntervalRequestViewModel.ProjectUserIds =
				dialogModel.ActivityDialogActivityResourcesView.ActivityResources
				.Where(vm => vm.ProjectUserId != null)
				.Select(vm => vm.ProjectUserId)
				.ToList();

			// Runs synchronously with nothing to refresh. The "as" cast leaves the property null
			// if the result is another type.
			dialogModel.ActivityResourcesTimeIntervalsViewModel = ViewModelService.ExecuteOperation(
					"Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService",
					"QueryResourceTimeIntervalsWithRatio",
					activityResourceTimeIntervalRequestViewModel,
					activityResourceTimeIntervalRequestViewModel,
					new ViewModel[] { },
					executeAsync: false) as ActivityResourcesTimeIntervalsViewModel;

			// calculate start and end date
			dialogModel.CalculateForChangedStartDate(allDependentActivities: false);

			// The dialog is shown only after intervals and dates are in place; its result is not
			// used here.
			ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
		}
	}
	#endregion
}
