/*
 * Edits a project's calendars in a modal dialog and writes the confirmed result back to the
 * project working days view. Execute queries the calendars view model for the project's entity id
 * and makes it read-only when the user lacks write access. On confirmation it trims each calendar
 * before updating. On both confirm and cancel, the dialog model is removed from the view model
 * factory.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    public class ProjectWorkingDaysViewEditCalendarsCommand :
        UpdateViewWithDialogCmd<ProjectWorkingDaysViewModel, ProjectCalendarsViewModel>
    {
        protected override bool GetExecuteAsync(ProjectWorkingDaysViewModel contextViewModel,
            ProjectCalendarsViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ProjectWorkingDaysViewModel contextViewModel, object contextView)
        {
            // DialogModelQueryDepth comes from the base class and controls how deep the dialog
            // model is loaded.
            var dialogModel = ViewModelService.QueryViewModel<ProjectCalendarsViewModel>(contextViewModel.EntityId,
                DialogModelQueryDepth);
            // When no calendars model is found, no dialog is shown.
            if (dialogModel == null) return;

            // The dialog still opens without write access, but only for viewing.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // The model is removed from the factory together with its children before it is
                // used for the update. The update still uses this local reference.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, withChildren: true);
                var executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                foreach (var calendar in dialogModel.Calendars)
                {
                    // Unselected weekdays are removed from every calendar before the update, so
                    // they are not sent along.
                    calendar.RemoveUnselectedWorkingWeekdays();
                }

                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel, executeAsync);
            }
            else
            {
                // A canceled dialog updates nothing, but its model is still removed from the
                // factory.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, withChildren: true);
            }
        }
    }
}
