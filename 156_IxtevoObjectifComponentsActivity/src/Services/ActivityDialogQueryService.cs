/*
 * Builds the view model behind an activity dialog, either by querying an existing activity or by
 * initialising a new one from a context view model or under an owner entity. Every path loads the
 * model through ViewModelService with the same numeric argument and then attaches resource time
 * intervals fetched by a server operation. The query path then marks over-planned resources. The
 * init paths recalculate from the start date and then clear the dirty flag.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
	internal static class ActivityDialogQueryService
	{
		internal static ActivityDialogModel QueryActivityDialogModel(EntityId activityId)
		{
			var activityDialogModel = ViewModelService.QueryViewModel<ActivityDialogModel>(activityId, 32767);
			RequestResourceTimeIntervals(activityDialogModel);
			var calculator = new ActivityCalculator(activityDialogModel);
			// This runs after RequestResourceTimeIntervals, so the intervals it fills in are
			// already on the model when the calculator reads it.
			calculator.CalculateOverPlannedActivityResources();
			return activityDialogModel;
		}

		internal static ActivityDialogModel QueryActivityDialogModel(ViewModel contextActivityViewModel)
		{
			return QueryActivityDialogModel(contextActivityViewModel.EntityId);
		}

		internal static ActivityDialogModel InitActivityDialogModel(ViewModel contextActivityViewModel, EntityId ownerEntityId)
		{
			// The check runs before anything is loaded, so a null owner never reaches
			// ViewModelService.
			if (ownerEntityId == null)
			{
				throw new ArgumentNullException(nameof(ownerEntityId));
			}

			var activityDialogModel = ViewModelService.InitViewModel<ActivityDialogModel>(ownerEntityId, 32767);
			RequestResourceTimeIntervals(activityDialogModel);
			activityDialogModel.CalculateForChangedStartDate(false);
			// The reset comes after the start-date calculation, so values that calculation changes
			// do not make a freshly opened dialog look edited.
			activityDialogModel.IsDirty = false;
			return activityDialogModel;
		}

		internal static ActivityDialogModel InitActivityDialogModel(ViewModel contextActivityViewModel)
		{
			var activityDialogModel = ViewModelService.InitViewModel<ActivityDialogModel>(contextActivityViewModel, 32767);
			RequestResourceTimeIntervals(activityDialogModel);
			activityDialogModel.CalculateForChangedStartDate(false);
			activityDialogModel.IsDirty = false;
			return activityDialogModel;
		}

		/// <summary>
		/// The requested window is the activity span widened by seven days on each side. For
		/// example, a start on the 10th and an end on the 12th request the 3rd through the 19th.
		/// </summary>
		private static void RequestResourceTimeIntervals(ActivityDialogModel dialogModel)
		{
			var resourceTimeIntervalsRequestViewModel = new ActivityResourceTimeIntervalRequestViewModel();
			resourceTimeIntervalsRequestViewModel.Init(dialogModel.EntityId, dialogModel.OwnerEntityId);
			resourceTimeIntervalsRequestViewModel.FromDate = dialogModel.StartDate.Subtract(TimeSpan.FromDays(7));
			resourceTimeIntervalsRequestViewModel.ToDate = dialogModel.EndDate.AddDays(7);
			// Resources with no ProjectUserId are left out of the request.
			resourceTimeIntervalsRequestViewModel.ProjectUserIds = dialogModel.ActivityDialogActivityResourcesView.ActivityResources.Where(vm => vm.ProjectUserId != null).Select(vm => vm.ProjectUserId).ToList();
			// Because of the "as" cast, the property becomes null if the operation returns
			// anything other than ActivityResourcesTimeIntervalsViewModel.
			dialogModel.ActivityResourcesTimeIntervalsViewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService", "QueryResourceTimeIntervalsWithRatio", resourceTimeIntervalsRequestViewModel, resourceTimeIntervalsRequestViewModel, new ViewModel[0], false) as ActivityResourcesTimeIntervalsViewModel;
		}
	}
}
