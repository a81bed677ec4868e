/*
 * Edits a working day in a dialog that works on a clone, so the view model changes only when the
 * dialog is confirmed. The dialog model comes from the calendar service's init operation. On OK,
 * UpdateViewModel copies the clone's fields and intervals back; on cancel, the dialog is removed
 * from the view model factory. In both cases the working day is then saved, and a multi-user
 * version conflict reloads it and reports an error.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class WorkingDayViewEditCommand : ExecuteWithDialogCmd<WorkingDayViewModel, WorkingDayDialogViewModel>
    {
        public override void Execute(WorkingDayViewModel contextViewModel, object contextView)
        {
            // The dialog edits this clone, so cancelling leaves the original values in place.
            WorkingDayViewModel WorkingDayViewModel = (WorkingDayViewModel)contextViewModel.Clone();

            WorkingDayDialogViewModel dialog = (WorkingDayDialogViewModel)ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, OperationId, contextViewModel, null, null);

            dialog.WorkingDayView = WorkingDayViewModel;
            
            // Without write access the dialog is shown read-only.
            if (! dialog.HasWriteAccessKind)
            {
                dialog.IsReadOnly = true;
            }

            bool resultOK = ViewModelService.ViewService.ShowDialog(dialog, contextView);

            if (resultOK)
            {
                UpdateViewModel(dialog.WorkingDayView, contextViewModel);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true);
            }

            try
            {
                // Runs after both OK and cancel.
                ViewModelService.UpdateViewModel(contextViewModel, false);
            }
            catch (MultiUserException)
            {
                // A version conflict reloads the full view model, which discards the local values,
                // and posts an error message instead of throwing.
                ViewModelService.RefreshViewModel(contextViewModel, LoadState.Full, false);
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("MultiUserException_EntityVersionConflict"));
            }
        }

        /// <summary>
        /// Copies the scalar fields, then replaces all of the target's intervals with new ones
        /// built from the source. Only start, end and interval type are carried over, not the
        /// interval objects themselves.
        /// </summary>
        public void UpdateViewModel(WorkingDayViewModel source, WorkingDayViewModel target)
        {
            target.StartDate = source.StartDate;
            target.EndDate = source.EndDate;
            target.WorkingKind = source.WorkingKind;
            target.WorkingType = source.WorkingType;
            target.Description = source.Description;

            // ToList takes a snapshot, because removing items while enumerating the live
            // collection would invalidate the enumerator.
            foreach (WorkingDayTimeIntervalViewModel wdtivm in target.WorkingDayTimeIntervals.ToList())
            {
                target.RemoveItemFromWorkingDayTimeIntervals(wdtivm);
            }

            // New intervals are created on the target in the source's order.
            foreach (WorkingDayTimeIntervalViewModel wddvm in source.WorkingDayTimeIntervals)
            {
                WorkingDayTimeIntervalViewModel newTimeinterval = target.CreateItemInWorkingDayTimeIntervals(true);

                newTimeinterval.StartTime = wddvm.StartTime;                
                newTimeinterval.EndTime = wddvm.EndTime;
                
                newTimeinterval.WorkingDayTimeIntervalType = wddvm.WorkingDayTimeIntervalType;
            }
        }

        /// <summary>
        /// Keeps the base decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(WorkingDayViewModel contextViewModel, WorkingDayDialogViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CalendarService"; }
        }

        protected override string OperationId
        {
            get { return "InitWorkingDayDialogView"; }
        }
    }
}
