/*
 * Provides the context commands for flow ports: delete, show the diagrams that contain the port,
 * and go to its definition. Each one targets DevianceContextEntityId. The goto-diagrams command
 * falls back to the context view model's own EntityId when that is null. Delete asks for a
 * localized confirmation and checks references, then removes the element through the block
 * service. Go-to-definition runs a browser service query through GotoDefinitionService.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewModel.Extensions;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    #region Flow-Port commands
    /// <summary>
    /// Deletes a flow port after confirmation, with a check for references to it.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
    public class FlowPortCommandsDeleteCommand : GenericDeleteViewCmd {
        protected override bool GetExecuteAsync(ViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        ///<inheritdoc/>
        public override bool CanExecute(ViewModel contextViewModel) {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView) {
            // A localized result that starts with "@" is treated as an unresolved key and replaced
            // by the English default.
            string confirmCaption = LocalizationService.Localize("FlowPortCommandsDeleteCommand_ConfirmCaption");

            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element"; // fallBack: default value

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView) {
            string confirmQuestion = LocalizationService.Localize("FlowPortCommandsDeleteCommand_ConfirmQuestion");

            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?"; // fallBack: default value

            // The name shown depends on the view type. A FlowPortNodeViewModel gives
            // FlowPort.Name, a FlowPortPartNodeViewModel gives FlowPortPart.FlowPortName, and any
            // other view model falls back to TryGetName().
            string parameterValue =
                contextViewModel is FlowPortNodeViewModel
                ? (contextViewModel as FlowPortNodeViewModel).FlowPort.Name
                : contextViewModel is FlowPortPartNodeViewModel
                  ? (contextViewModel as FlowPortPartNodeViewModel).FlowPortPart.FlowPortName
                  : contextViewModel.TryGetName()
                ; // fallBack: default value

            // A null name becomes "Flow-Port". Example with the fallback text and a port named
            // Inlet: "Are you sure you want to delete Inlet?".
            return string.Format(confirmQuestion, parameterValue ?? "Flow-Port");
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The delete runs against a SimpleElementViewModel initialised only with
        /// DevianceContextEntityId, not against the context view model. It passes empty input and
        /// refresh lists, and executeAsync is passed through unchanged.
        /// </summary>
        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync) {
            // use an instance of SimpleElementViewModel to define the fields of the viewModel to be deleted 
            var simpleElementViewModel = new SimpleElementViewModel();
            simpleElementViewModel.Init(DevianceContextEntityId, null);

            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", simpleElementViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), executeAsync);
        }

        /// <inheritdoc/>
        public override bool TryGetElementName(RiaFramework.RiaViewModel.ViewModel contextViewModel, out string elementName) {
            // The name is resolved for DevianceContextEntityId, which is the same id that
            // DeleteViewModel deletes.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <inheritdoc/>
        public override bool DeleteWithReferencesCheck => true;

        /// <inheritdoc/>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType) {
            // Supplies the name and the referencing elements used by the references check, keyed
            // on DevianceContextEntityId.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }

    /// <summary>
    /// Opens a dialog listing the diagrams that show the flow port. It needs read access.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class FlowPortCommandsGotoDiagramsCommand : GenericViewModelCommand {
        public override void Execute(ViewModel contextViewModel, object contextView) {
            var selectDiagramsDialogModel = QueryViewModelToProceed(contextViewModel);

            // A null query result means no dialog is shown.
            if (selectDiagramsDialogModel is null)
                return;

            // The close callback removes the dialog model from the factory whatever result the
            // dialog returns.
            ViewModelService.ViewService.ShowDialog(selectDiagramsDialogModel, contextView, contextViewModel, (result) => ViewModelFactory.RemoveViewModelInstanceFromFactory(selectDiagramsDialogModel, true));
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel) {
            // DevianceContextEntityId takes priority. The context's own EntityId is used only when
            // it is null.
            return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId ?? contextViewModel.EntityId);
        }
    }

    /// <summary>
    /// Navigates to the flow port's definition in the browser. It needs only list access and is
    /// marked independent of the session context.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
    [CommandRequiredAccessRight(AccessKind.List)]
    [IsSessionContextIndependent]
    public class FlowPortCommandsGotoDefinitionCommand : GenericExecuteCmd {
        /// <summary>
        /// Both Execute overloads use this browser service operation.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Only the context view model is refreshed after navigation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            // The view-level overload hands the whole navigation to GotoDefinitionService,
            // including the async choice.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) {
            // Yields a single input view model for DevianceContextEntityId. Because it is an
            // iterator, that view model is built only when the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }

        /// <summary>
        /// The non-view overload runs the same browser query and returns the resulting view model
        /// instead of displaying it.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync) {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
    #endregion
}
