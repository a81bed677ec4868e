/*
 * Lets the user pick among diagrams for the target requirement and records the last one opened on
 * the parent replace dialog. Execute asks OpenDiagramsService for a SelectDiagramsDialogModel and
 * shows it with a close callback. On OK, the callback copies LastOpenedDiagram to the parent
 * ReplaceRequirementDialogModel, and it then removes the dialog model from the factory whatever
 * the result. The command is visible only when a target exists and its entity belongs to the
 * current session context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ReplaceRequirementContainedReqViewGotoDiagramsCommand : ViewModelCommand<ReplaceRequirementContainedReqViewModel>
    {
        public override void Execute(ReplaceRequirementContainedReqViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);

            ShowView(contextViewModel, viewModelToShow);
        }

        /// <summary>
        /// Requires a non-null TargetRequirement, which IsVisible checks before the command is
        /// offered.
        /// </summary>
        public SelectDiagramsDialogModel QueryViewModelToProceed(ReplaceRequirementContainedReqViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetRequirement.EntityId);
        }

        private void ShowView(ReplaceRequirementContainedReqViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // When the service returns no dialog, the command ends without showing anything or
            // registering a callback.
            if (viewModelToShow == null)
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, dialogResult =>
            {
                OnDialogClosed(contextViewModel, viewModelToShow, dialogResult);
            });
        }

        private void OnDialogClosed(ReplaceRequirementContainedReqViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // The cast requires the parent to be a ReplaceRequirementDialogModel, otherwise it
            // throws InvalidCastException; a cancel or a null LastOpenedDiagram leaves the
            // parent's value unchanged.
            if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
            {
                ((ReplaceRequirementDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }

            // Runs for every close result, so the dialog model instance does not stay registered
            // in the factory.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }

        public override bool IsVisible(ReplaceRequirementContainedReqViewModel contextViewModel)
        {
            return base.IsVisible(contextViewModel)
                   && contextViewModel.TargetRequirement != null
                   && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.TargetRequirement.EntityId);
        }
    }
}
