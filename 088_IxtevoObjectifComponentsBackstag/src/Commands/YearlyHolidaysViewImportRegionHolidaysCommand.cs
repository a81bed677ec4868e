/*
 * Opens the import-region-holidays dialog from a yearly holidays view. QueryViewModelToProceed has
 * the import service build the dialog for the ancestor geographical region, preselects values and
 * copies the view's iCal holidays into it, and ShowView displays it. A null result from
 * QueryViewModelToProceed means no dialog is shown.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class YearlyHolidaysViewImportRegionHolidaysCommand : ProceedToNextViewCmd<YearlyHolidaysViewModel, ImportRegionHolidaysDialogModel>
	{
		public override void Execute(YearlyHolidaysViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override bool CanExecute(YearlyHolidaysViewModel contextViewModel)
		{
			// The command is enabled only when an ancestor GeographicalRegionViewModel exists and
			// has an EntityId.
			return contextViewModel?.GetParentViewModel<GeographicalRegionViewModel>()?.EntityId != null;
		}

		protected override void ShowView(ImportRegionHolidaysDialogModel viewModelToShow)
		{
			if(viewModelToShow != null)
			{
				ViewModelService.ViewService.ShowDialog(viewModelToShow);
			}
		}

		public override ImportRegionHolidaysDialogModel QueryViewModelToProceed(YearlyHolidaysViewModel contextViewModel)
		{
			var geographicalRegionViewModel = contextViewModel?.GetParentViewModel<GeographicalRegionViewModel>();

			if(geographicalRegionViewModel == null)
			{
				// No GeographicalRegionViewModel as parent
				return null;
			}

			// Let the Import-Holiday-Service initialize the Dialog
			var dialogModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ImportHolidaysService", "QueryImportRegionHolidaysDialog", geographicalRegionViewModel, new List<ViewModel>()) as ImportRegionHolidaysDialogModel;
			if(dialogModel == null)
			{
				return null;
			}

			// By default, every project returned by the service is selected and import into user
			// calendars is switched on.
			foreach(var project in dialogModel.Projects)
			{
				project.IsSelected = true;
			}

			dialogModel.SelectedGeographicalRegion = geographicalRegionViewModel;
			dialogModel.ImportHolidaysToUserCalendars = true;

			// The view's HolidaysAsICal string is the source of the dialog's SelectedHolidays.
			YearlyHolidaysICalAsStringToWorkingDays(dialogModel, contextViewModel.HolidaysAsICal);

			return dialogModel;
		}

		private void YearlyHolidaysICalAsStringToWorkingDays(ImportRegionHolidaysDialogModel dialogModel, string yearlyHolidaysICalAsString)
		{
			var holidays = YearlyHolidaysICalSerializer.YearlyHolidaysICalAsStringToWorkingDays(yearlyHolidaysICalAsString);
			foreach(var workingDayViewModel in holidays)
			{
				// Each parsed working day is initialized as new. Its WorkingType is initialized
				// only while it is still UnInitialized, so one already set up is left as it is.
				workingDayViewModel.InitNew();
				if(workingDayViewModel.WorkingType.ViewModelState == ViewModelState.UnInitialized)
				{
					workingDayViewModel.WorkingType.InitNew();
				}
				dialogModel.AddItemToSelectedHolidays(workingDayViewModel);
			}
		}
	}
}
