/*
 * Opens the availability editor for a selected project user inside a replace-resource-request
 * dialog. After the update, the parent dialog recalculates the replaced working time. The command
 * is enabled only for a selected row. QueryDialog returns null when the row's parent is not a
 * ReplaceResourceRequestDialogModel or the row has no availabilities; otherwise it returns the
 * row's own availabilities model.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implements the EditProjectUserAvailabilityCommand in ReplaceRequestDialogProjectUserView.
    /// </summary>
    [CommandPosition(400)]
    public class ReplaceRequestDialogProjectUserViewEditProjectUserAvailabilityCommand : UpdateViewWithDialogCmd<ReplaceRequestDialogProjectUserViewModel, ProjectUserAvailabilitiesViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(ReplaceRequestDialogProjectUserViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.IsSelected;
        }

        /// <inheritdoc/>
        public override ProjectUserAvailabilitiesViewModel QueryDialog(ReplaceRequestDialogProjectUserViewModel contextViewModel)
        {
            if (!(contextViewModel.ParentViewModel is ReplaceResourceRequestDialogModel) || contextViewModel.ProjectUserAvailabilities == null)
                return null;

            // SaveOnly is set on the row's own availabilities object rather than on a copy, so the
            // flag stays on that model.
            contextViewModel.ProjectUserAvailabilities.SaveOnly = true;
            return contextViewModel.ProjectUserAvailabilities;
        }

        /// <inheritdoc/>
        public override void UpdateDialogModel(ReplaceRequestDialogProjectUserViewModel contextViewModel, ProjectUserAvailabilitiesViewModel dialogModel, bool executeAsync)
        {
            ((ReplaceResourceRequestDialogModel)contextViewModel.ParentViewModel).CalculateReplacedWorkingTimeForUsers();
        }
    }
}
