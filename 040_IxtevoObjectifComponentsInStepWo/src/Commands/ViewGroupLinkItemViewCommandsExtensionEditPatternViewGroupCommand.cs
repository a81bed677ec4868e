/*
 * Edits the name, icon and link of a link item in a pattern view group. Execute copies the three
 * values into a new view model bound to the item's entity ids and shows it. On confirmation it
 * writes them back to the original item and calls UpdateViewModel on it. The read-only state comes
 * only from write access on the copy, and CanExecute accepts any link item context without
 * checking its parent.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(300)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupLinkItemViewModel")]
    [CommandRequiredAccessRight(AccessKind.None)]

    public class ViewGroupLinkItemViewCommandsExtensionEditPatternViewGroupCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            var viewGroupLinkItemViewModel = contextViewModel as ViewGroupLinkItemViewModel;
            if (viewGroupLinkItemViewModel == null)
                return;

            // Working on a copy keeps the original untouched if the dialog is cancelled.
            var viewGroupPatternLinkItemViewModel = new ViewGroupLinkItemViewModel();
            viewGroupPatternLinkItemViewModel.Init(viewGroupLinkItemViewModel.EntityId, viewGroupLinkItemViewModel.OwnerEntityId);
            viewGroupPatternLinkItemViewModel.Name = viewGroupLinkItemViewModel.Name;
            viewGroupPatternLinkItemViewModel.Icon = viewGroupLinkItemViewModel.Icon;
            viewGroupPatternLinkItemViewModel.Link = viewGroupLinkItemViewModel.Link;
            // Without write access the user can still open the dialog, but only to view the
            // values.
            viewGroupPatternLinkItemViewModel.IsReadOnly = !viewGroupPatternLinkItemViewModel.HasWriteAccessKind;

            if (ViewModelService.ViewService.ShowDialog(viewGroupPatternLinkItemViewModel, contextView, contextViewModel))
            {
                viewGroupLinkItemViewModel.Name = viewGroupPatternLinkItemViewModel.Name;
                viewGroupLinkItemViewModel.Icon = viewGroupPatternLinkItemViewModel.Icon;
                viewGroupLinkItemViewModel.Link = viewGroupPatternLinkItemViewModel.Link;
                // Called after all three values are set, so the update gets the complete set of
                // changes.
                ViewModelService.UpdateViewModel(viewGroupLinkItemViewModel);
            }
        }


        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel is ViewGroupLinkItemViewModel;
        }
    }
}
