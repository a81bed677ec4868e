/*
 * Lets the user add a link item to a pattern view group. Execute gets a dialog model from
 * InitDialog and shows it. On confirmation it passes the group and the dialog model to the
 * ViewGroupService operation AddViewGroupLink, which does the actual adding. Whether the dialog is
 * confirmed, cancelled or fails, the dialog model then goes to OnDisposeDialog. Both hooks are
 * virtual, so a subclass can change how the dialog model is made or released.
 */
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PatternViewGroupViewAddViewGroupLinkItemCommand : ViewModelCommand<PatternViewGroupViewModel>
    {
        public override void Execute(PatternViewGroupViewModel contextViewModel, Object contextView)
        {
            ViewGroupLinkItemViewModel dialogModel = InitDialog(contextViewModel);
            // A null dialog model ends the command before any dialog opens, and OnDisposeDialog is
            // not called for it.
            if (dialogModel == null)
            {
                return;
            }
            try
            {
                // show view and let user change data
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService", "AddViewGroupLink", contextViewModel, dialogModel);
                }
            }
            finally
            {
                // This sits in the finally block, so RemoveViewModelInstanceFromFactory is reached
                // even when the dialog or the operation throws.
                OnDisposeDialog(dialogModel);
            }
        }
        public virtual ViewGroupLinkItemViewModel InitDialog(PatternViewGroupViewModel contextViewModel)
        {
            return ViewModelService.InitViewModel<ViewGroupLinkItemViewModel>(contextViewModel);
        }

        public virtual void OnDisposeDialog(ViewGroupLinkItemViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
