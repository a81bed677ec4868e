/*
 * Two read-only commands act on the use case that a DerivedByUseCaseViewModel refers to through
 * UseCaseId. The go-to-definition command passes that id, a fixed model service and operation, and
 * the view model itself as the only refresh target to GotoDefinitionService. The go-to-diagrams
 * command asks OpenDiagramsService for a selection dialog and shows it. When the dialog closes,
 * the command copies the last opened diagram to the parent requirement dialog and then removes the
 * dialog model from the factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DerivedByUseCaseViewGotoDefinitionCommand : ExecuteCmd<DerivedByUseCaseViewModel>
    {
        /// <summary>
        /// The service and operation ids are plain strings that both Execute overloads pass on to
        /// GotoDefinitionService.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        /// <summary>
        /// Yields a single input view model built from UseCaseId.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(DerivedByUseCaseViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.UseCaseId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(DerivedByUseCaseViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Keeps the base class's choice of async execution; this override adds no logic.
        /// </summary>
        protected override bool GetExecuteAsync(DerivedByUseCaseViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// This overload navigates through GotoDefinition. The overload below returns the view
        /// model produced by QueryContextBrowser and takes the async flag from its caller.
        /// </summary>
        public override void Execute(DerivedByUseCaseViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.UseCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel));
        }

        public override ViewModel Execute(DerivedByUseCaseViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.UseCaseId, ModelServiceId, OperationId,
                                                                             GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }

    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DerivedByUseCaseViewGotoDiagramsCommand : ViewModelCommand<DerivedByUseCaseViewModel>
    {
        public override void Execute(DerivedByUseCaseViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);

            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(DerivedByUseCaseViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.UseCaseId);
        }

        private void ShowView(DerivedByUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model ends the command without showing anything.
            if (viewModelToShow == null)
                return;
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, dialogResult => OnDialogClosed(contextViewModel, viewModelToShow, dialogResult));
        }

        private void OnDialogClosed(DerivedByUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // Only an OK result with a diagram actually opened updates the parent, which must be a
            // RequirementDialogModel or the cast throws.
            if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null) 
            {
                ((RequirementDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }

            // The dialog model is removed from the factory on every close, whatever the result.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true); 
        }
    }
}
