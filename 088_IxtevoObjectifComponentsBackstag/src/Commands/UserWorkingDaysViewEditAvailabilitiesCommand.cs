/*
 * Lets the user edit availabilities behind the working-days view in a dialog and writes the result
 * back. Execute queries a UserAvailabilitiesViewModel for the context entity and makes it
 * read-only for non-administrators. It shows the dialog modally and, on confirmation, prunes
 * unselected weekdays in each calendar before sending the update. The dialog model is removed from
 * the factory on both confirm and cancel.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[IsSessionContextIndependent]
	[CommandPosition(400)]
	public class UserWorkingDaysViewEditAvailabilitiesCommand : UpdateViewWithDialogCmd<UserWorkingDaysViewModel, UserAvailabilitiesViewModel>
	{
		protected override bool GetExecuteAsync(UserWorkingDaysViewModel contextViewModel, UserAvailabilitiesViewModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(UserWorkingDaysViewModel contextViewModel, object contextView)
		{
			// The query uses the context's EntityId and the inherited DialogModelQueryDepth. A
			// null result ends the command with no dialog.
			UserAvailabilitiesViewModel userAvailabilitiesViewModel = ViewModelService.QueryViewModel<UserAvailabilitiesViewModel>(contextViewModel.EntityId, DialogModelQueryDepth);
			if (userAvailabilitiesViewModel == null)
			{
				return;
			}
			// Read-only unless the database user or the active user is an administrator.
			// ActiveDatabaseUser must be non-null here, while a null ActiveUser counts as a
			// non-administrator.
			if (!ApplicationService.ActiveDatabaseUser.IsAdministrator && (ApplicationService.ActiveUser == null || !ApplicationService.ActiveUser.IsAdministrator))
			{
				userAvailabilitiesViewModel.IsReadOnly = true;
			}
			if (ViewModelService.ViewService.ShowDialog(userAvailabilitiesViewModel, contextView))
			{
				// The instance is removed from the factory before the update, but the same object
				// is still used below as the update input.
				ViewModelFactory.RemoveViewModelInstanceFromFactory(userAvailabilitiesViewModel, true);
				bool executeAsync = GetExecuteAsync(contextViewModel, userAvailabilitiesViewModel);
				// Every calendar is pruned before UpdateViewModelAndQueryResult receives the
				// model.
				foreach (CalendarViewModel calendar in userAvailabilitiesViewModel.Calendars)
				{
					calendar.RemoveUnselectedWorkingWeekdays();
				}
				ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, userAvailabilitiesViewModel, executeAsync);
			}
			else
			{
				ViewModelFactory.RemoveViewModelInstanceFromFactory(userAvailabilitiesViewModel, true);
			}
		}
	}
}
