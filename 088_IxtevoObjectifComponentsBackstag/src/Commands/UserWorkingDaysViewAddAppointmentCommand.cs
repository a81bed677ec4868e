/*
 * Adds an appointment to a user's calendar through a dialog. Execute has the calendar service
 * initialise the dialog view model and attaches a new working day built by CreateWorkingDay from
 * the current selection. It then shows the dialog in creating mode. Confirming inserts the working
 * day; cancelling removes it from the user's working days again. QueryDialog prepares the same
 * dialog without showing it.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1200)]
    [IsSessionContextIndependent]
    public class UserWorkingDaysViewAddAppointmentCommand : UpdateViewWithDialogCmd<UserWorkingDaysViewModel, WorkingDayDialogViewModel>
    {
        private const string CalendarServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CalendarService";
        private const string InitWorkingDayDialogViewOperationId = "InitWorkingDayDialogView";

        public override void Execute(UserWorkingDaysViewModel contextViewModel, object contextView)
        {
            try
            {
                // The dialog view model comes from a calendar service operation and is cast to the
                // dialog type.
                WorkingDayDialogViewModel inputViewModel = (WorkingDayDialogViewModel)ViewModelService.InitViewModelByExecuteOperation(CalendarServiceId, InitWorkingDayDialogViewOperationId, contextViewModel, null, null);

                inputViewModel.WorkingDayView = CreateWorkingDay(contextViewModel);

                inputViewModel.IsInCreatingMode = true;

                if (ViewModelService.ViewService.ShowDialog(inputViewModel, contextView))
                {
                    // The working day built by CreateWorkingDay before the dialog is the one
                    // inserted.
                    ViewModelService.InsertViewModel(inputViewModel.WorkingDayView, false, null);

                }
                else
                {
                    // Cancelling discards the working day created for the dialog, so it does not
                    // stay among the user's working days.
                    contextViewModel.RemoveItemFromWorkingDays(inputViewModel.WorkingDayView);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a working day of kind Working with one time interval and fills both from the
        /// selection. When both selected dates are DateTime.MinValue, the day is today and the
        /// interval is left as created. Otherwise the day spans the selected dates and the interval
        /// follows the start hour. Hours 1 to 22 take the selected times, hour 23 is fixed to
        /// 23:00–23:30, and hour 0 leaves the interval unset. Returns null when the context creates
        /// no working day.
        /// </summary>
        private WorkingDayViewModel CreateWorkingDay(UserWorkingDaysViewModel contextViewModel)
        {
            WorkingDayViewModel workingDayViewModel = null;
            workingDayViewModel = contextViewModel.CreateItemInWorkingDays(true);

            if (workingDayViewModel == null) return null;

            WorkingDayTimeIntervalViewModel workingDayTimeIntervalViewModel = workingDayViewModel.CreateItemInWorkingDayTimeIntervals(true);

            workingDayViewModel.WorkingKind = WorkingKind.Working;

            if ((contextViewModel.SelectedStartDate.Date == DateTime.MinValue) && (contextViewModel.SelectedEndDate.Date == DateTime.MinValue))
            {
                workingDayViewModel.StartDate = DateTime.Now.Date;
                workingDayViewModel.EndDate = DateTime.Now.Date;
                return workingDayViewModel;
            }
            else
            {
                workingDayViewModel.StartDate = contextViewModel.SelectedStartDate.Date;
                workingDayViewModel.EndDate = contextViewModel.SelectedEndDate.Date;
            }

            if (contextViewModel.SelectedEndDate != DateTime.MinValue)
            {
                // With an end selected, a start between 01:00 and 22:59 copies both selected times
                // unchanged.
                if (contextViewModel.SelectedStartDate.Hour < 23 && contextViewModel.SelectedStartDate.Hour > 0)
                {
                    workingDayTimeIntervalViewModel.StartTime = contextViewModel.SelectedStartDate;
                    workingDayTimeIntervalViewModel.EndTime = contextViewModel.SelectedEndDate;
                }
                else if (contextViewModel.SelectedStartDate.Hour == 23)
                {
                    workingDayTimeIntervalViewModel.StartTime = new DateTime(contextViewModel.SelectedStartDate.Year,
                        contextViewModel.SelectedStartDate.Month,
                        contextViewModel.SelectedStartDate.Day,
                        23, 0, 0);
                    workingDayTimeIntervalViewModel.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year,
                        contextViewModel.SelectedStartDate.Month,
                        contextViewModel.SelectedStartDate.Day,
                        23, 30, 0);
                }
            }
            else
            {
                // Without an end, the interval lasts one hour; for example, a start of 14:15 gives
                // 14:15–15:15. The upper hour bound keeps Hour+1 at 23 or below, so the DateTime
                // stays valid.
                if (contextViewModel.SelectedStartDate.Hour < 23 && contextViewModel.SelectedStartDate.Hour > 0)
                {
                    workingDayTimeIntervalViewModel.StartTime = contextViewModel.SelectedStartDate;
                    workingDayTimeIntervalViewModel.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year,
                        contextViewModel.SelectedStartDate.Month,
                        contextViewModel.SelectedStartDate.Day,
                        contextViewModel.SelectedStartDate.Hour+1, contextViewModel.SelectedStartDate.Minute,0);
                }
                else if (contextViewModel.SelectedStartDate.Hour == 23)
                {
                    workingDayTimeIntervalViewModel.StartTime = new DateTime(contextViewModel.SelectedStartDate.Year,
                        contextViewModel.SelectedStartDate.Month,
                        contextViewModel.SelectedStartDate.Day,
                        23, 0, 0);
                    workingDayTimeIntervalViewModel.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year,
                        contextViewModel.SelectedStartDate.Month,
                        contextViewModel.SelectedStartDate.Day,
                       23, 30, 0);
                }
            }

            return workingDayViewModel;
        }

        protected override bool GetExecuteAsync(UserWorkingDaysViewModel contextViewModel, WorkingDayDialogViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Builds the same creating-mode dialog as Execute, but leaves showing, inserting and
        /// cancelling to the caller.
        /// </summary>
        public override WorkingDayDialogViewModel QueryDialog(UserWorkingDaysViewModel contextViewModel)
        {
            WorkingDayDialogViewModel inputViewModel = (WorkingDayDialogViewModel)ViewModelService.InitViewModelByExecuteOperation(CalendarServiceId, InitWorkingDayDialogViewOperationId, contextViewModel, null, null);

            inputViewModel.WorkingDayView = CreateWorkingDay(contextViewModel);

            inputViewModel.IsInCreatingMode = true;

            return inputViewModel;
        }
    }
    
}
