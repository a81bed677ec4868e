/*
 * Opens a diagram selection dialog for a requirement. Execute asks OpenDiagramsService for a
 * dialog model keyed on DevianceContextEntityId, and ShowView shows it modally. A null model ends
 * the command without showing anything. After the dialog closes, whatever its result, the model is
 * removed from ViewModelFactory, and the next execution queries a new one.
 */
#region Namespaces

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion Namespaces

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RequirementCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        #region Public Methods and Operators

        #region Overrides of ViewModelCommand

        public override void Execute(ViewModel contextViewModel, object contextView)
        {            
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);                        
            ShowView(viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);                        
        }

        #endregion Overrides of ViewModelCommand

        void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null result from the query ends the command quietly, with no message.
            if (viewModelToShow == null)
            {
                return;
            }

            // The close callback ignores result, so cleanup is the same for confirm and cancel.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }

        #endregion Public Methods and Operators
    }
}
