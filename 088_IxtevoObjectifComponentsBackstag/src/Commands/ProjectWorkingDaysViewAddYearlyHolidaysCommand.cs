using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Imports holiday entries from the calendar service's dialog into the project's working-day
    /// calendar, skipping holidays that were already imported.
    /// </summary>
    [CommandRequiredAccessRight()]
    [CommandPosition(800)]
    public class ProjectWorkingDaysViewAddYearlyHolidaysCommand : SelectFromDialogAndProcessCmd<ProjectWorkingDaysViewModel, YearlyHolidaysImportDialogModel>
    {
        public override void Execute(ProjectWorkingDaysViewModel contextViewModel, object contextView)
        {
            try
            {
                ReadOnlyObservableCollection<WorkingDayViewModel> workingDays = contextViewModel.WorkingDays;
                YearlyHolidaysImportDialogModel dialog = (YearlyHolidaysImportDialogModel)ViewModelService.InitViewModelByExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, null, null);
                // A null dialog is only reported here; execution continues, and any exception
                // raised afterwards is swallowed by the empty catch block below.
                if (dialog == null)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("ImportHolidays_Exeption_ErrorMessage"));
                }

                if (workingDays is not null)
                {
                    // Marks each dialog entry that matches an existing imported holiday by
                    // description and start date, so the dialog can show which entries are already
                    // present.
                    foreach (var Holiday in workingDays)
                    {
                        if (Holiday is not null)
                        {
                            if (Holiday.IsHolidayICalImport)
                                if (dialog.AllICalImportWorkingDays.Any(ht => ht.Description == Holiday.Description && ht.StartDate == Holiday.StartDate))
                                {
                                    var holiday = dialog.AllICalImportWorkingDays.Where(ht => ht.Description == Holiday.Description && ht.StartDate == Holiday.StartDate).FirstOrDefault();
                                    holiday.IsHolidayICalImport = true;
                                }
                        }
                    }

                    // Processing runs only when the dialog returns true and the calendar has a
                    // working-day collection.
                    if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
                    {
                        this.ProcessSelection(contextViewModel, dialog);
                    }
                }

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Builds insert requests for the selected dialog entries that have no imported holiday
        /// with the same start date and description. All requests go to the service in a single
        /// call. Always returns null.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ProjectWorkingDaysViewModel contextViewModel, YearlyHolidaysImportDialogModel dialogModel)
        {

            {
                ReadOnlyObservableCollection<WorkingDayViewModel> holidays = contextViewModel.WorkingDays;
                List<ViewModelInsertRequest> newWorkingDays = new List<ViewModelInsertRequest>();
                foreach (WorkingDayViewModel iCalImportWorkingDay in dialogModel.AllICalImportWorkingDays)
                {
                    if (iCalImportWorkingDay.IsSelected)
                    {
                        // Duplicates are checked only against existing entries flagged as
                        // imported. Descriptions are compared exactly, without trimming, so a
                        // manually entered day with the same date and name is still inserted.
                        if ((from wd in holidays
                              where wd.IsHolidayICalImport == true && wd.StartDate == iCalImportWorkingDay.StartDate && wd.Description == iCalImportWorkingDay.Description
                              select wd).FirstOrDefault<WorkingDayViewModel>() == null)
                        {

                            WorkingDayViewModel newWorkingDay = new WorkingDayViewModel();
                            newWorkingDay.InitNew(contextViewModel.EntityId);
                            newWorkingDay.Description = iCalImportWorkingDay.Description;
                            newWorkingDay.StartDate = iCalImportWorkingDay.StartDate;
                            newWorkingDay.EndDate = iCalImportWorkingDay.EndDate;
                            // Project imports always use the flexible working-day kind; the kind
                            // from the dialog entry is not copied.
                            newWorkingDay.WorkingKind = Objectif.Components.EntityComponent.EntityEnums.WorkingKind.Working;
                            newWorkingDay.WorkingType = iCalImportWorkingDay.WorkingType;
                            newWorkingDay.IsHolidayICalImport = iCalImportWorkingDay.IsHolidayICalImport;
                            // Each request inserts one WorkingDayViewModel, and each new day is
                            // initialised under the project's entity id.
                            newWorkingDays.Add(new ViewModelInsertRequest(newWorkingDay, typeof(WorkingDayViewModel), 1));
                        }

                    }
                }
                // Called even when the list is empty, for example when nothing is selected or
                // every selected entry already exists.
                ViewModelService.InsertViewModelsAndQueryResult(newWorkingDays);

                return null;

            }
        }


        #region Protected Overrides

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CalendarService"; }
        }

        protected override string OperationId
        {
            get { return "InitYearlyHolidaysDialog"; }
        }

        /// <summary>
        /// Does the same preparation as Execute but does not show the dialog. Returns null when the
        /// service gives no dialog or an exception is swallowed.
        /// </summary>
        public override YearlyHolidaysImportDialogModel QueryDialog(ProjectWorkingDaysViewModel contextViewModel)
        {

            YearlyHolidaysImportDialogModel dialog = null;
            try
            {
                ReadOnlyObservableCollection<WorkingDayViewModel> workingDays = contextViewModel.WorkingDays;
                dialog = (YearlyHolidaysImportDialogModel)ViewModelService.InitViewModelByExecuteOperation(
                           this.ModelServiceId, this.OperationId, contextViewModel, null, null);


                if (dialog == null)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("ImportHolidays_Exeption_ErrorMessage"));
                }

                if (workingDays is not null)
                {
                    foreach (var Holiday in workingDays)
                    {
                        if (Holiday is not null)
                        {
                            if (Holiday.IsHolidayICalImport)
                                if (dialog.AllICalImportWorkingDays.Any(ht => ht.Description == Holiday.Description && ht.StartDate == Holiday.StartDate))
                                {
                                    var holiday = dialog.AllICalImportWorkingDays.Where(ht => ht.Description == Holiday.Description && ht.StartDate == Holiday.StartDate).FirstOrDefault();
                                    holiday.IsHolidayICalImport = true;
                                }
                        }
                    }


                }

            }
            catch (Exception e)
            {
            }
            return dialog;
        }

        #endregion
    }

}
