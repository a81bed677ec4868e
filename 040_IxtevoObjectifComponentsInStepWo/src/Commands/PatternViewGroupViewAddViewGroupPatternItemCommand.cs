/*
 * Lets the user add a pattern item to a pattern view group. Execute gets a dialog model from
 * InitDialog, turns on validation of the referenced element and forces validation before the
 * dialog opens. On confirmation it passes the group and the dialog model to the ViewGroupService
 * operation AddViewGroupPattern. The finally block hands the dialog model to OnDisposeDialog on
 * every exit path once the model exists.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PatternViewGroupViewAddViewGroupPatternItemCommand : ViewModelCommand<PatternViewGroupViewModel>
    {
        public override void Execute(PatternViewGroupViewModel contextViewModel, Object contextView)
        {

            ViewGroupPatternItemViewModel dialogModel = InitDialog(contextViewModel);
            // A null result from an overriding InitDialog stops the command here, with nothing
            // shown and nothing to dispose.
            if (dialogModel == null)
            {
                return;
            }
            try
            {
                // The flag is set before ForceValidation so that the forced pass already covers
                // the referenced element.
                dialogModel.ValidateReferencedElement = true;
                dialogModel.ForceValidation();
                // show view and let user change data
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {

                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService", "AddViewGroupPattern", contextViewModel, dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }
        public virtual ViewGroupPatternItemViewModel InitDialog(PatternViewGroupViewModel contextViewModel)
        {
            return ViewModelService.InitViewModel<ViewGroupPatternItemViewModel>(contextViewModel);
        }

        public virtual void OnDisposeDialog(ViewGroupPatternItemViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
