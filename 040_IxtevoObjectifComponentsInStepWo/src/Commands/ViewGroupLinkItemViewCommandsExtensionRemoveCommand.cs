/*
 * Removes a link item from its navigation bar view group. Execute asks the parent group to drop
 * the item from its child link items, with no confirmation. It does nothing unless the context is
 * a link item whose direct parent is such a group. CanExecute uses the same parent lookup and
 * decides from project state and access rights.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupLinkItemViewModel")]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ViewGroupLinkItemViewCommandsExtensionRemoveCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            ViewGroupLinkItemViewModel viewGroupLinkItemViewModel = contextViewModel as ViewGroupLinkItemViewModel;
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = contextViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;

            // Both casts must succeed; otherwise the removal is skipped silently.
            if (viewGroupLinkItemViewModel != null && viewGroupViewModel != null)
                viewGroupViewModel.RemoveItemFromChildViewGroupLinkItems(viewGroupLinkItemViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is ViewGroupLinkItemViewModel)) 
            {
                return false;
            }

            NavigationBarDialogViewGroupViewModel viewGroupViewModel = contextViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel == null)
            {
                return false;
            }

            // With no active project, the group's write access alone decides. Inside a project,
            // admin on the group or delete access on the item allows removal, and if neither
            // holds, a private group still allows it.
            if (WorkspaceService.GetActiveProject() == null)
            {
                return viewGroupViewModel.HasWriteAccessKind;
            }

            if( viewGroupViewModel.IsAdmin || contextViewModel.HasDeleteAccessKind)
            {
                return true;
            }
            return viewGroupViewModel.IsPrivate;
        }
    }
}
