using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Executes Goto definition on a <see cref="RequirementDialogContainedViewModel"/> target requirement.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RequirementDialogContainedViewGotoDefinitionCommand : ExecuteCmd<RequirementDialogContainedViewModel>
    {
        /// <summary>
        /// Model service identifier used in the goto definition operation.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// Operation identifier used in the goto definition operation.
        /// </summary>
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        /// <summary>
        /// Returns the target requirement entity id to be used as parameter in the goto definition operation.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogContainedViewModel"/></param>
        /// <returns>List of input <see cref="ViewModel"/>s</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementDialogContainedViewModel contextViewModel)
        {
            // A lazy iterator, so TargetRequirement is only read when the base command enumerates
            // the result.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetRequirement.EntityId);
        }

        /// <summary>
        /// Returns a list containing the context view model itself.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogContainedViewModel"/></param>
        /// <returns>List of <see cref="ViewModel"/>s to refresh, containing only the context view model</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogContainedViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Returns the value of the base implementation.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogContainedViewModel"/></param>
        /// <returns>Whether the command is executed asynchronously</returns>
        protected override bool GetExecuteAsync(RequirementDialogContainedViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Executes goto definition operation on the contained requirement defined via the target requirements entity id.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogContainedViewModel"/></param>
        /// <param name="contextView"></param>
        public override void Execute(RequirementDialogContainedViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.TargetRequirement == null)
                return;

            // commandIsVisible and ignoreIsValidState are passed as fixed values; only the sync or
            // async mode comes from GetExecuteAsync.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TargetRequirement.EntityId, this.ModelServiceId, this.OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), commandIsVisible: true, ignoreIsValidState: false);
        }

        /// <summary>
        /// Queries the context browser for the element defined via the target requirements entity.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogContainedViewModel"/></param>
        /// <param name="executeAsync"><see langword="true"/> if the query is executed asynchronously</param>
        /// <returns>The selected element represented by a <see cref="ViewModel"/> instance</returns>
        public override ViewModel Execute(RequirementDialogContainedViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetRequirement.EntityId, this.ModelServiceId, this.OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }

    /// <summary>
    /// Command that executes for a RequirementDialogContainedViewModel and opens all diagrams refering the requirement in a new dialog instead of navigating to them.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDialogContainedViewGotoDiagramsCommand : ViewModelCommand<RequirementDialogContainedViewModel>
    {
        /// <summary>
        /// Executes the command for a given context view model and its attributes.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogContainedViewModel"/></param>
        /// <param name="contextView">Additional data that is passed from view to view model</param>
        public override void Execute(RequirementDialogContainedViewModel contextViewModel, object contextView)
        {
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        /// <summary>
        /// Queries a select diagram dialog for the target requirement.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogContainedViewModel"/></param>
        /// <returns>A <see cref="SelectDiagramsDialogModel"/> instance</returns>
        public SelectDiagramsDialogModel QueryViewModelToProceed(RequirementDialogContainedViewModel contextViewModel)
        {
            // May return null, for example when no diagram is found; ShowView then shows nothing.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetRequirement.EntityId);
        }

        private void ShowView(RequirementDialogContainedViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            if (null == viewModelToShow)
            {
                return;
            }

            // Non-blocking: the result is handled in the callback, so Execute returns before the
            // dialog closes.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(RequirementDialogContainedViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // The parent is only updated on accept and only when a diagram was actually opened;
            // the cast assumes the row's parent is a RequirementDialogModel.
            if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
            {
                RequirementDialogModel requirementDialogModel = (RequirementDialogModel)contextViewModel.ParentViewModel;
                requirementDialogModel.LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }

            // The dialog model is removed from the factory for every result, including cancel, so
            // each command run starts with a new dialog instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
