/*
 * Edits the name, icon and link of a link item in a navigation bar view group. InitDialog copies
 * those values into a separate view model bound to the same entity ids and decides whether the
 * dialog is read-only. Execute shows that copy and writes the three values back onto the original
 * item only when the user confirms, so a cancelled dialog changes nothing. Both CanExecute and the
 * read-only rule depend on the parent group's admin flag, whether the group is private, and the
 * item's access rights.
 */
using System;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(200)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupLinkItemViewModel")]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ViewGroupLinkItemViewCommandsExtensionEditCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            var viewGroupLinkItemViewModel = contextViewModel as ViewGroupLinkItemViewModel;
            if (viewGroupLinkItemViewModel == null)
                return;

            // create new ViewModel that compleats the base data. Then execute with View
            ViewGroupLinkItemViewModel dialogModel = InitDialog(viewGroupLinkItemViewModel);
            // show view and let user change data
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel))
            {
                // Only these three values are copied back; any other state on the dialog model is
                // dropped.
                viewGroupLinkItemViewModel.Name = dialogModel.Name;
                viewGroupLinkItemViewModel.Icon = dialogModel.Icon;
                viewGroupLinkItemViewModel.Link = dialogModel.Link;
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is ViewGroupLinkItemViewModel))
            {
                return false;
            }

            // An item that does not sit directly under a navigation bar dialog group cannot be
            // opened with this command.
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = contextViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel == null)
            {
                return false;
            }

            // Read access on the item or admin on the group is enough to open the dialog. Whether
            // the user may change anything is decided separately in InitDialog through IsReadOnly.
            if (viewGroupViewModel.IsAdmin || contextViewModel.HasReadAccessKind)
            {
                return true;
            }
            return viewGroupViewModel.IsPrivate;
        }

        public ViewGroupLinkItemViewModel InitDialog(ViewGroupLinkItemViewModel viewGroupLinkItemViewModel)
        {
            // Stays false when the parent is not a navigation bar dialog group.
            bool userIsOwner = false;
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = viewGroupLinkItemViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel != null)
            {
                userIsOwner = viewGroupViewModel.IsAdmin;
            }

            var dialogModel = new ViewGroupLinkItemViewModel();
            // The copy is bound to the same EntityId and OwnerEntityId as the original, and its
            // HasWriteAccessKind is read after this call.
            dialogModel.Init(viewGroupLinkItemViewModel.EntityId, viewGroupLinkItemViewModel.OwnerEntityId);
            dialogModel.Name = viewGroupLinkItemViewModel.Name;
            dialogModel.Icon = viewGroupLinkItemViewModel.Icon;
            dialogModel.Link = viewGroupLinkItemViewModel.Link;
            // With no active project, only write access counts. Inside a project, the dialog is
            // editable when the user is admin on the group, has write access, or the group is
            // private. For example, a non-admin without write access on a private group still gets
            // an editable dialog; it becomes read-only only if the group is not private.
            dialogModel.IsReadOnly = (WorkspaceService.GetActiveProject() == null)
                ? !dialogModel.HasWriteAccessKind
                : (!userIsOwner && !dialogModel.HasWriteAccessKind && !viewGroupViewModel.IsPrivate);

            return dialogModel;
        }
    }
}
