/*
 * Two read-access commands for a satisfied-requirement row. The go-to-definition command
 * configures ExecuteCmd with the browser service and its "QueryBrowserForGotoDefinition"
 * operation, then hands the work to GotoDefinitionService; it is enabled and visible only when the
 * row has a RequirementId. The diagrams command asks OpenDiagramsService for a diagram-selection
 * dialog for the requirement and shows it. When the dialog closes with OK, the command copies the
 * last opened diagram to the parent compare dialog, and it always drops the dialog model from the
 * factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// A command that triggers a definition for a satisfied requirement.
    /// </summary>
    [CommandPosition(1100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SatisfiedRequirementViewGotoDefinitionCommand : ExecuteCmd<SatisfiedRequirementViewModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        
        /// <inheritdoc />
        protected override string OperationId =>
            "QueryBrowserForGotoDefinition";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(SatisfiedRequirementViewModel contextViewModel)
        {
            // After the operation, only the row itself is refreshed.
            return new List<ViewModel> { contextViewModel };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(SatisfiedRequirementViewModel contextViewModel)
        {
            // The base decision on asynchronous execution is kept as is; the view-level Execute
            // passes it on to GotoDefinitionService.
            return base.GetExecuteAsync(contextViewModel);
        }
        
        /// <inheritdoc />
        public override void Execute(SatisfiedRequirementViewModel contextViewModel, object contextView)
        {
            // This overload always targets RequirementId and passes an empty refresh list, unlike
            // the list returned by GetViewModelsToRefresh.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.RequirementId, ModelServiceId, OperationId, new List<ViewModel>(), GetExecuteAsync(contextViewModel), null, true, false);
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(SatisfiedRequirementViewModel contextViewModel)
        {
            // The input view model is built from EntityId, not RequirementId.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.EntityId, null);
        }
        
        /// <inheritdoc />
        public override ViewModel Execute(SatisfiedRequirementViewModel contextViewModel, bool executeAsync)
        {
            // EntityId is preferred, and RequirementId is queried only when EntityId is null,
            // whereas the view-level Execute always uses RequirementId.
            var entityId = contextViewModel.EntityId == null 
                ? contextViewModel.RequirementId 
                : contextViewModel.EntityId;
            
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, entityId, ModelServiceId, OperationId, new List<ViewModel>(), executeAsync, null);
        }

		/// <inheritdoc />
		public override bool CanExecute(SatisfiedRequirementViewModel contextViewModel)
		{
			// A row without RequirementId has no definition to open, so the command is disabled
			// for it.
			return base.CanExecute(contextViewModel) && contextViewModel is not null && contextViewModel.RequirementId is not null;
		}

		/// <inheritdoc />
		public override bool IsVisible(SatisfiedRequirementViewModel contextViewModel)
		{
			// The same condition applies to visibility, so such rows do not show the command at
			// all.
			return base.IsVisible(contextViewModel) && contextViewModel is not null && contextViewModel.RequirementId is not null;
		}
	}

    /// <summary>
    /// A command that triggers a show diagram for a satisfied requirement.
    /// </summary>
    [CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SatisfiedRequirementViewGotoDiagramsCommand : ViewModelCommand<SatisfiedRequirementViewModel>
    {
        /// <inheritdoc />
        public override void Execute(SatisfiedRequirementViewModel contextViewModel, object contextView)
        {
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        /// <inheritdoc />
        public SelectDiagramsDialogModel QueryViewModelToProceed(SatisfiedRequirementViewModel contextViewModel)
        {
            // QueryDialog may return null, and ShowView checks for that before showing anything.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.RequirementId);
        }

        private void ShowView(SatisfiedRequirementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // With no dialog model there is nothing to show, so the command ends without opening a
            // dialog.
            if (viewModelToShow is null)
            {
                return;
            }

            // The callback captures both models, so the result handling below sees the same row
            // and dialog model that were shown.
            ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }
        
        private void OnDialogClosed(SatisfiedRequirementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // The parent is updated only on OK with a diagram actually opened; a cancel, or an OK
            // without an opened diagram, leaves it unchanged.
            if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram is not null)
            {
	            // Only compare-directory and compare-file dialogs receive the diagram; any other
	            // parent is ignored.
	            if (contextViewModel.ParentViewModel is CompareDirectoryDialogModel directoryStepDialogViewModel)
	            {
		            directoryStepDialogViewModel.LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
	            }
	            else if (contextViewModel.ParentViewModel is CompareFileDialogModel fileStepDialogViewModel)
	            {
		            fileStepDialogViewModel.LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
	            }
            }

            // This runs for every dialog result, so the dialog model is removed from the factory
            // each time it closes.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
