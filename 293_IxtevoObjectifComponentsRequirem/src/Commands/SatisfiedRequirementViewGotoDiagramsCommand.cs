/*
 * Opens the diagram selection dialog for the requirement that a satisfied-requirement entry points
 * to. Execute queries OpenDiagramsService with RequirementtId and shows the dialog model when one
 * comes back. OnDialogClosed then removes that model from ViewModelFactory, whatever the dialog
 * result. CanExecute adds one condition to the base check: a RequirementtId that is a
 * RevisionEntityId marked as a deleted revision stub disables the command.
 */
#region Namespaces

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion Namespaces

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SatisfiedRequirementViewGotoDiagramsCommand : ViewModelCommand<SatisfiedRequirementViewModel>
    {
        #region Public Methods and Operators

        #region Overrides of ViewModelCommand

        public override void Execute(SatisfiedRequirementViewModel contextViewModel, object contextView)
        {            
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);                        
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(SatisfiedRequirementViewModel contextViewModel)
        {            
            // Keyed on the referenced requirement's id, not on the entry's own id.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.RequirementtId);
        }

        #endregion Overrides of ViewModelCommand

        void ShowView(SatisfiedRequirementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model ends the command without showing anything or cleaning up.
            if (viewModelToShow == null)
            {
                return;
            }

            // The callback runs when the dialog closes and hands the dialog result to
            // OnDialogClosed.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                OnDialogClosed(contextViewModel, viewModelToShow, result);
            });
        }

        void OnDialogClosed(SatisfiedRequirementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, Ixtevo.RiaFramework.RiaViewModel.DialogResult dialogResult)
        {           
               // Cleanup is the same for every dialog result.
               ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);            
        }

        public override bool CanExecute(SatisfiedRequirementViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            var revisionId = contextViewModel.RequirementtId as RevisionEntityId;
            // Ids that are not revision ids give null from the cast and pass. A RevisionEntityId
            // with IsDeletedRevisionStub true returns false; the same id with it false returns
            // true.
            return revisionId == null || !revisionId.IsDeletedRevisionStub;
        }

        #endregion Public Methods and Operators
    }
}
