/*
 * Lets the user add a link item to a navigation bar view group through a dialog. Execute builds a
 * new link item view model with InitDialog and shows it. Only when the user confirms does it give
 * the item the next free position and the link stereotype, then hand it to the group's
 * AddViewGroupLinkItem, so a cancelled dialog leaves the group unchanged. CanExecute allows the
 * command based on the group's access rights, and the rules differ depending on whether a project
 * is active.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(500)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.NavigationBarDialogViewGroupViewModel")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class NavigationBarDialogViewGroupViewCommandsAddLinkToViewGroupCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            var viewGroupViewModel = contextViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel == null)
            {
                return;
            }

            var viewModel = InitDialog(viewGroupViewModel);

            if (ViewModelService.ViewService.ShowDialog(viewModel, contextView, viewGroupViewModel))
            {
                // Max on an empty sequence throws, so an empty group starts at position 0.
                // Otherwise the new item goes one past the highest existing position: items at 0,
                // 2 and 5 give 6. Sub elements that are not ViewModel instances are not counted.
                if (!viewGroupViewModel.SubElements.OfType<ViewModel>().Any())
                {
                    viewModel.Position = 0;
                }
                else
                {
                    viewModel.Position = viewGroupViewModel.SubElements.OfType<ViewModel>().Max(vm => ViewGroupViewModel.GetViewGroupItemPosition(vm)) + 1;
                }
                // This is the same stereotype name that CanExecute passes to CanCreateMember.
                viewModel.StereoTypeHierarchy = "ViewGroupLinkItem";
                viewGroupViewModel.AddViewGroupLinkItem(viewModel);
            }
        }


        public override bool CanExecute(ViewModel contextViewModel)
        {
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = contextViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel == null)
            {
                return false;
            }

            // With no active project, only the group's write access decides. Inside a project, a
            // private group always allows the command; otherwise the user must be allowed to
            // create a ViewGroupLinkItem member.
            if (WorkspaceService.GetActiveProject() == null)
            {
                return viewGroupViewModel.HasWriteAccessKind;
            }
            return viewGroupViewModel.IsPrivate || viewGroupViewModel.CanCreateMember("ViewGroupLinkItem");
        }

        public ViewGroupLinkItemViewModel InitDialog(NavigationBarDialogViewGroupViewModel viewGroupViewModel)
        {
            var viewModel = new ViewGroupLinkItemViewModel();
            // InitNew gets null as its first argument and the group as its second. The item is not
            // added to the group here, only in Execute after the dialog is confirmed.
            viewModel.InitNew(null, viewGroupViewModel);

            return viewModel;
        }
    }
}
