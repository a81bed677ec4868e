/*
 * Opens the availabilities dialog for a user and saves its edits, setting IsReadOnly on the dialog
 * for anyone who is not an administrator. SetupDialog decides the read-only state and
 * UpdateDialogModel trims and saves the calendars.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Updates an entity of type <see cref="Users.User"/> with the data in the user availability dialog backstage view .
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.User")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UserCommandsEditAvailabilitiesCommand : GenericUpdateViewWithDialogCmd<UserAvailabilitiesViewModel>
    {
        #region Overrides of GenericUpdateViewWithDialogCmd<UserAvailabilitiesViewModel>

        /// <summary>
        /// Only defers to the base, as Execute below does.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, UserAvailabilitiesViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, UserAvailabilitiesViewModel dialogModel)
        {
            // Editable when the database user is an administrator or a non-null active user is.
            // Unlike ProjectUserCommandsEditAvailabilitiesCommand, there is no workspace context
            // admin check.
            if (!ApplicationService.ActiveDatabaseUser.IsAdministrator && (ApplicationService.ActiveUser == null || !ApplicationService.ActiveUser.IsAdministrator))
            {
                dialogModel.IsReadOnly = true;
            }
        }

        public override void UpdateDialogModel(ViewModel contextViewModel, UserAvailabilitiesViewModel dialogModel,
            bool executeAsync)
        {
            // Takes the dialog model out of the factory and strips unselected working weekdays
            // from each calendar. Then it updates the context view model with the dialog and
            // queries the result, async or not as executeAsync says.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            foreach (var calendarVm in dialogModel.Calendars)
            {
                calendarVm.RemoveUnselectedWorkingWeekdays();
            }

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel,dialogModel, executeAsync: executeAsync);
        }

        #endregion
    }
}
