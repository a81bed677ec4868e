/*
 * Imports yearly holidays into a user's working days from a dialog of iCal-imported entries.
 * Execute and QueryDialog both load the dialog model from the calendar service named by
 * ModelServiceId and OperationId. They then flag each dialog entry whose Description and StartDate
 * match an existing working day already marked IsHolidayICalImport. After the dialog is confirmed,
 * ProcessSelection turns each selected entry not yet present into a new working day and inserts
 * them all in one service call. Exceptions raised while preparing or showing the dialog are caught
 * and discarded inside both methods.
 */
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
    [CommandRequiredAccessRight()]
    [CommandPosition(1100)]
    [IsSessionContextIndependent()]
    public class UserWorkingDaysViewAddYearlyHolidaysCommand : SelectFromDialogAndProcessCmd<UserWorkingDaysViewModel, YearlyHolidaysImportDialogModel>
    {
        public override void Execute(UserWorkingDaysViewModel contextViewModel, object contextView)
        {
            try
            {
                ReadOnlyObservableCollection<WorkingDayViewModel> workingDays = contextViewModel.WorkingDays;
                // Uses the same service and operation ids as QueryDialog, so both prepare the same
                // kind of dialog model.
                YearlyHolidaysImportDialogModel dialog = (YearlyHolidaysImportDialogModel)ViewModelService.InitViewModelByExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, null, null);
                if (dialog == null)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("ImportHolidays_Exeption_ErrorMessage"));
                }

                if (workingDays != null)
                {
                    foreach (var Holiday in workingDays)
                    {
                        if (Holiday is not null)
                        {
                            // Matching here compares Description exactly, without the trimming
                            // ProcessSelection uses, so an existing "New Year " does not flag a
                            // dialog entry "New Year" on the same date.
                            if (Holiday.IsHolidayICalImport)
                                if (dialog.AllICalImportWorkingDays.Any(ht => ht.Description == Holiday.Description && ht.StartDate == Holiday.StartDate))
                                {
                                    var holiday = dialog.AllICalImportWorkingDays.Where(ht => ht.Description == Holiday.Description && ht.StartDate == Holiday.StartDate).FirstOrDefault();
                                    holiday.IsHolidayICalImport = true;
                                }
                        }
                    }

                    // The dialog is shown only when WorkingDays is not null; otherwise Execute
                    // ends without a prompt.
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
        /// Considers only entries selected in the dialog and always returns null, so the inserted
        /// view models are not passed back to the caller.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(UserWorkingDaysViewModel contextViewModel, YearlyHolidaysImportDialogModel dialogModel)
        {

            {
                ReadOnlyObservableCollection<WorkingDayViewModel> holidays = contextViewModel.WorkingDays;
                List<ViewModelInsertRequest> newWorkingDays = new List<ViewModelInsertRequest>();
                foreach (WorkingDayViewModel iCalImportWorkingDay in dialogModel.AllICalImportWorkingDays)
                {
                    if (iCalImportWorkingDay.IsSelected)
                    {

                        // An entry is skipped when an existing working day has the same StartDate
                        // and the same trimmed Description. Two null descriptions count as equal.
                        // With the example above, "New Year" is still skipped here even though it
                        // was not flagged in the dialog.
                        if((from wd in holidays
                                    where wd.StartDate == iCalImportWorkingDay.StartDate && wd.Description?.Trim() == iCalImportWorkingDay.Description?.Trim()
                                    select wd).FirstOrDefault<WorkingDayViewModel>() == null)
                        {

                            WorkingDayViewModel newWorkingDay = new WorkingDayViewModel();
                            // InitNew ties the new working day to the user's EntityId before its
                            // fields are copied from the dialog entry. The description is stored
                            // trimmed.
                            newWorkingDay.InitNew(contextViewModel.EntityId);
                            newWorkingDay.Description = iCalImportWorkingDay.Description?.Trim();
                            newWorkingDay.StartDate = iCalImportWorkingDay.StartDate;
                            newWorkingDay.EndDate = iCalImportWorkingDay.EndDate;
                            newWorkingDay.WorkingKind = iCalImportWorkingDay.WorkingKind;
                            newWorkingDay.WorkingType = iCalImportWorkingDay.WorkingType;
                            newWorkingDay.IsHolidayICalImport = iCalImportWorkingDay.IsHolidayICalImport;
                            newWorkingDays.Add(new ViewModelInsertRequest(newWorkingDay, typeof(WorkingDayViewModel), 1));
                        }
                    }
                }
                // All new working days go to the service in one batch, and the list is passed even
                // when it is empty because every selected entry already exists.
                ViewModelService.InsertViewModelsAndQueryResult(newWorkingDays);
            }
            return null;

        }

        #region Protected Overrides

        /// <summary>
        /// Service and operation that InitViewModelByExecuteOperation runs to build the dialog
        /// model in both Execute and QueryDialog.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CalendarService"; }
        }

        protected override string OperationId
        {
            get { return "InitYearlyHolidaysDialog"; }
        }

        /// <summary>
        /// Prepares the dialog like Execute but returns it unshown. The result is null when the
        /// service returned no dialog or threw. An exception in the flagging loop still returns the
        /// dialog as far as it was built.
        /// </summary>
        public override YearlyHolidaysImportDialogModel QueryDialog(UserWorkingDaysViewModel contextViewModel)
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
    }

    #endregion
}
