/*
 * Adds a working day to a project's working-day list through a dialog, seeding the new entry's
 * dates and first time interval from the range selected in the view. Execute and QueryDialog both
 * ask the calendar service for the dialog model, attach a working day built by CreateWorkingDay,
 * and mark the dialog as creating. The new working day is added to the view model's WorkingDays
 * collection before the dialog opens. Execute then either inserts it through the service on
 * confirm or removes it again on cancel.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandRequiredAccessRight()]
    [CommandPosition(900)]
    public class ProjectWorkingDaysViewAddAppointmentCommand : UpdateViewWithDialogCmd<ProjectWorkingDaysViewModel, WorkingDayDialogViewModel>
    {
        /// <summary>
        /// Delegates unchanged to the base implementation.
        /// </summary>
        protected override bool GetExecuteAsync(ProjectWorkingDaysViewModel contextViewModel, WorkingDayDialogViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        public override void Execute(ProjectWorkingDaysViewModel contextViewModel, object contextView)
        {

            WorkingDayDialogViewModel dialog = (WorkingDayDialogViewModel)ViewModelService.InitViewModelByExecuteOperation(
                   "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CalendarService", "InitWorkingDayDialogView", contextViewModel, null, null);
            // CreateWorkingDay must run before the dialog is shown, because it both creates the
            // item the dialog edits and adds it to WorkingDays.
            dialog.WorkingDayView = CreateWorkingDay(contextViewModel);
            dialog.IsInCreatingMode = true;
            if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
            {
                // On confirm, the dialog's working day, already in WorkingDays, is inserted
                // through the service.
                ViewModelService.InsertViewModel(dialog.WorkingDayView);
            }
            else
            {
                // Cancelling drops the item CreateWorkingDay added, so no unsaved row stays in
                // WorkingDays.
                contextViewModel.RemoveItemFromWorkingDays(dialog.WorkingDayView);
            }
        }

        /// <summary>
        /// Returns null only when the view model cannot create an item. Otherwise the working day
        /// has one time interval and WorkingKind.Working, and its dates come from SelectedStartDate
        /// and SelectedEndDate, where DateTime.MinValue means nothing selected.
        /// </summary>
        private WorkingDayViewModel CreateWorkingDay(ProjectWorkingDaysViewModel contextViewModel)
        {
            WorkingDayViewModel vm = null;
            vm = contextViewModel.CreateItemInWorkingDays(true);
            if (vm is null)
                return null;


            WorkingDayTimeIntervalViewModel timeIntervals = vm.CreateItemInWorkingDayTimeIntervals(true);
            vm.WorkingKind = WorkingKind.Working;

            // With no selection at all the entry covers today only, and the time interval keeps
            // whatever times it was created with.
            if ((contextViewModel.SelectedStartDate.Date == DateTime.MinValue) && (contextViewModel.SelectedEndDate.Date == DateTime.MinValue))
            {
                vm.StartDate = DateTime.Now.Date;
                vm.EndDate = DateTime.Now.Date;
            }
            else
            {
                // A backwards selection is swapped so StartDate is the earlier day, while the time
                // interval below still takes its hour from SelectedStartDate.
                if (contextViewModel.SelectedStartDate.Date > contextViewModel.SelectedEndDate.Date)
                {
                    vm.StartDate = contextViewModel.SelectedEndDate.Date;
                    vm.EndDate = contextViewModel.SelectedStartDate.Date;
                    if (contextViewModel.SelectedEndDate != DateTime.MinValue)
                    {
                        // Start hours 1 to 22 copy the full selected timestamps into the interval,
                        // hour 23 gets a fixed 23:00 to 23:30 slot, and hour 0 sets no times.
                        if (contextViewModel.SelectedStartDate.Hour < 23 && contextViewModel.SelectedStartDate.Hour > 0)
                        {
                            timeIntervals.StartTime = contextViewModel.SelectedStartDate;
                            timeIntervals.EndTime = contextViewModel.SelectedEndDate;
                        }
                        else if (contextViewModel.SelectedStartDate.Hour == 23)
                        {
                            timeIntervals.StartTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 0, 0);
                            timeIntervals.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 30, 0);
                        }
                    }

                    else
                    {

                        // Without an end selection the interval lasts one hour from the selected
                        // start, with seconds dropped at the end: 09:30:15 gives 09:30:15 to
                        // 10:30:00.
                        if (contextViewModel.SelectedStartDate.Hour < 23 && contextViewModel.SelectedStartDate.Hour > 0)
                        {
                            timeIntervals.StartTime = contextViewModel.SelectedStartDate;
                            timeIntervals.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, contextViewModel.SelectedStartDate.Hour + 1, contextViewModel.SelectedStartDate.Minute, 0);
                        }
                        else if (contextViewModel.SelectedStartDate.Hour == 23)
                        {
                            // Hour 23 is handled separately because Hour + 1 would be 24, which
                            // the DateTime constructor rejects.
                            timeIntervals.StartTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 0, 0);
                            timeIntervals.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 30, 0);
                        }

                    }
                   
                }
                else
                {
                    vm.StartDate = contextViewModel.SelectedStartDate.Date;
                    // A missing end date collapses the entry to the single start day.
                    if (contextViewModel.SelectedEndDate == DateTime.MinValue)
                    {
                        vm.EndDate = contextViewModel.SelectedStartDate.Date;

                    }
                    else
                        vm.EndDate = contextViewModel.SelectedEndDate.Date;

                    // Same time rules as the swapped branch: hours 1 to 22 copy the selection, 23
                    // gives 23:00 to 23:30, and 0 leaves the interval untouched.
                    if (contextViewModel.SelectedEndDate != DateTime.MinValue)
                    {
                        if (contextViewModel.SelectedStartDate.Hour < 23 && contextViewModel.SelectedStartDate.Hour > 0)
                        {
                            timeIntervals.StartTime = contextViewModel.SelectedStartDate;
                            timeIntervals.EndTime = contextViewModel.SelectedEndDate;
                        }
                        else if (contextViewModel.SelectedStartDate.Hour == 23)
                        {
                            timeIntervals.StartTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 0, 0);
                            timeIntervals.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 30, 0);
                        }
                    }

                    else
                    {
                        // Example: a start at 14:45 with no end selected yields an interval from
                        // 14:45 to 15:45 on that day.
                        if (contextViewModel.SelectedStartDate.Hour < 23 && contextViewModel.SelectedStartDate.Hour > 0)
                        {
                            timeIntervals.StartTime = contextViewModel.SelectedStartDate;
                            timeIntervals.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, contextViewModel.SelectedStartDate.Hour + 1, contextViewModel.SelectedStartDate.Minute, 0);
                        }
                        else if (contextViewModel.SelectedStartDate.Hour == 23)
                        {
                            timeIntervals.StartTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 0, 0);
                            timeIntervals.EndTime = new DateTime(contextViewModel.SelectedStartDate.Year, contextViewModel.SelectedStartDate.Month, contextViewModel.SelectedStartDate.Day, 23, 30, 0);
                        }
                    }

                    

                }
            }
            return vm;
        }
        /// <summary>
        /// Builds the same dialog as Execute, with its working day already added to WorkingDays,
        /// but returns it without showing it or handling confirm or cancel.
        /// </summary>
        public override WorkingDayDialogViewModel QueryDialog(ProjectWorkingDaysViewModel contextViewModel)
        {
            WorkingDayDialogViewModel dialog = (WorkingDayDialogViewModel)ViewModelService.InitViewModelByExecuteOperation(
                    "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CalendarService", "InitWorkingDayDialogView", contextViewModel, null, null);
            dialog.WorkingDayView = CreateWorkingDay(contextViewModel);
            dialog.IsInCreatingMode = true;
            return dialog;
        }
    }

}
