/*
 * Creates a new activity diagram refining a use case: Execute sends the dialog's inputs to the
 * RefineUseCaseByActivityDiagram operation, refreshes the use case, and opens the returned diagram
 * window when the dialog asks for it. CanExecute gates the command on create access to the context
 * entity and on the workspace menu allowing elements of the activity diagram type.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(0)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.UseCaseEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandCreatingTypes(ModelActivityViewComponentConstants.ActivityDiagramEntityTypeName)]
    public class UseCaseCommandsRefineActivityDiagramCommand : GenericExecuteWithDialogCmd<UseCaseRefineActDiagramDialogModel>, IGenericConfigurableCommand
    {
        protected override string ModelServiceId => ModelActivityViewComponentConstants.UseCaseExtensionService;

        protected override string OperationId => "RefineUseCaseByActivityDiagram";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, UseCaseRefineActDiagramDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override ViewModel Execute(ViewModel contextViewModel, UseCaseRefineActDiagramDialogModel dialogModel, bool executeAsync)
        {
            var inputViewModels = GetInputViewModels(contextViewModel, dialogModel);

            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel, dialogModel);

            // The operation's result is cast to ActivityDiagramWindowModel, so any other non-null
            // type throws InvalidCastException, while null passes through.
            var createdViewModel = (ActivityDiagramWindowModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels, viewModelsToRefresh, executeAsync);

            if (CanProceed(contextViewModel, dialogModel, createdViewModel))
                WpfViewService.PaneService.OpenInDocumentContentHost(createdViewModel);

            // Returned whether or not it was opened in the document host.
            return createdViewModel;
        }

        public bool CanProceed(ViewModel contextViewModel, UseCaseRefineActDiagramDialogModel dialogModel, ActivityDiagramWindowModel createdViewModel)
        {
            // contextViewModel is not consulted; both the dialog's OpenDiagram choice and a
            // non-null result are needed to open the pane.
            return dialogModel.OpenDiagram && createdViewModel != null;
        }
        
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The checks short-circuit left to right, so the create-access and workspace-menu
            // queries run only for a non-null context that the base check accepted.
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(ModelActivityViewComponentConstants.ActivityDiagramEntityTypeName, null);
        }
    }
}
