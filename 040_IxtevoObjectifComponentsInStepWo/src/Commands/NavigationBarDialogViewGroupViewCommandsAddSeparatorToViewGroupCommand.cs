/*
 * Appends a separator item to a navigation bar view group with no dialog. Execute checks the
 * context type and calls InitNew, which creates the separator, places it one past the highest
 * existing position and adds it to the group in one step. CanExecute follows the same access rules
 * as adding a link, but uses the separator stereotype name.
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
    [CommandPosition(600)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.NavigationBarDialogViewGroupViewModel")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class NavigationBarDialogViewGroupViewCommandsAddSeparatorToViewGroupCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            var viewGroupViewModel = contextViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel == null)
            {
                return;
            }
            
            InitNew(viewGroupViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = contextViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel == null)
            {
                return false;
            }

            // With no active project, the group's write access decides. Inside a project, the
            // group must be private or the user must be allowed to create a ViewGroupSeparatorItem
            // member.
            if (WorkspaceService.GetActiveProject() == null)
            {
                return viewGroupViewModel.HasWriteAccessKind;
            }

            return viewGroupViewModel.IsPrivate || viewGroupViewModel.CanCreateMember("ViewGroupSeparatorItem");
        }

        /// <summary>
        /// Returns the separator after it has already been added, so the caller gets an item that
        /// is part of the group.
        /// </summary>
        public ViewGroupSeparatorItemViewModel InitNew(NavigationBarDialogViewGroupViewModel viewGroupViewModel)
        {
            // create separator
            var viewModel = new ViewGroupSeparatorItemViewModel();
            viewModel.InitNew(null, viewGroupViewModel);
            // The Any check keeps Max from running on an empty sequence, where it would throw. An
            // empty group gives position 0; a group whose items sit at 1 and 3 gives 4.
            if (!viewGroupViewModel.SubElements.OfType<ViewModel>().Any())
            {
                viewModel.Position = 0;
            }
            else
            {
                viewModel.Position = viewGroupViewModel.SubElements.OfType<ViewModel>().Max(vm => ViewGroupViewModel.GetViewGroupItemPosition(vm)) + 1;
            }
            viewGroupViewModel.AddViewGroupSeparatorItem(viewModel);

            return viewModel;
        }
    }
}
