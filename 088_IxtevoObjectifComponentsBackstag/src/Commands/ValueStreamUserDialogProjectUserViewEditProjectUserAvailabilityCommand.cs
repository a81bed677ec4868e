/*
 * Edits a selected project user's availabilities from within the value stream user dialog.
 * QueryDialog returns the existing availabilities model marked SaveOnly, or null when the parent
 * is not a ValueStreamUserDialogModel or no availabilities exist. UpdateDialogModel then has the
 * parent dialog recalculate replaced working time for its users, casting the parent to the type
 * QueryDialog checked.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(600)]
	public class ValueStreamUserDialogProjectUserViewEditProjectUserAvailabilityCommand: UpdateViewWithDialogCmd<ValueStreamUserDialogProjectUserViewModel, ProjectUserAvailabilitiesViewModel>
	{
		/// <inheritdoc />
		public override bool CanExecute(ValueStreamUserDialogProjectUserViewModel contextViewModel)
		{
			// Unselected rows cannot open the dialog.
			return contextViewModel != null && contextViewModel.IsSelected;
		}

		/// <inheritdoc />
		public override ProjectUserAvailabilitiesViewModel QueryDialog(ValueStreamUserDialogProjectUserViewModel contextViewModel)
		{
			if (!(contextViewModel.ParentViewModel is ValueStreamUserDialogModel) || (contextViewModel.ProjectUserAvailabilities == null))
			{
				return null;
			}
			contextViewModel.ProjectUserAvailabilities.SaveOnly = true;
			return contextViewModel.ProjectUserAvailabilities;
		}

		/// <inheritdoc />
		public override void UpdateDialogModel(ValueStreamUserDialogProjectUserViewModel contextViewModel, ProjectUserAvailabilitiesViewModel dialogModel, bool executeAsync)
		{
			((ValueStreamUserDialogModel) contextViewModel.ParentViewModel).CalculateReplacedWorkingTimeForUsers();
		}
	}
}
