/*
 * Removes the selected resource request from the project dialog. It does nothing when no request
 * is selected.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// Describes the ProjectDialogRemoveResourceRequestCommand of the ProjectDialogModel.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectDialogRemoveResourceRequestCommand : ViewModelCommand<ProjectDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(ProjectDialogModel contextViewModel, object contextView)
        {
            // Repeats the CanExecute condition, so a direct Execute call without a selection does
            // nothing.
            if (contextViewModel.SelectedResourceRequest != null)
            {
                contextViewModel.RemoveItemFromResourceRequests(contextViewModel.SelectedResourceRequest);
            }
        }
        
        /// <inheritdoc />
        public override bool CanExecute(ProjectDialogModel contextViewModel) => base.CanExecute(contextViewModel) && contextViewModel.SelectedResourceRequest != null;
    }
}
