/*
 * Provides the commands for Signal elements: delete, show the diagrams that contain the signal, go
 * to its definition, and create a SignalProperty through a dialog. All four are bound to the
 * Signal entity type and ordered by CommandPosition. Deletion first asks BlockService for the
 * signal's usages; if any are found, it reports them as a localized error and does not delete. The
 * diagram and definition commands follow the same pattern as the QuantityKind commands and work on
 * DevianceContextEntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
    [CommandPosition(200)]
    public class SignalCommandsDeleteCommand : GenericDeleteViewCmd {
    
        protected override bool GetExecuteAsync(ViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }
    
        public override bool CanExecute(ViewModel contextViewModel) {
            return base.CanExecute(contextViewModel);
        }
    
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView) {
            string tmp = LocalizationService.Localize("SignalCommandsDeleteCommand_ConfirmCaption");
            // A localized result that starts with '@' is treated as unresolved and replaced by the
            // built-in English text.
            if (tmp.StartsWith("@")) {
                tmp = "Delete element";
            }
            return tmp;
        }
    
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView) {
            string tmp = LocalizationService.Localize("SignalCommandsDeleteCommand_ConfirmQuestion");
            if (tmp.StartsWith("@")) {
                tmp = "Are you sure you want to delete {0}?";
            }
            // A SignalNodeViewModel takes the wrapped Signal's name, and any other view model uses
            // TryGetName. A null name falls back to "Signal" in the question.
            string elementName = contextViewModel is SignalNodeViewModel ? (contextViewModel as SignalNodeViewModel).Signal.Name : contextViewModel.TryGetName();
            return string.Format(tmp, elementName ?? "Signal");
        }
    
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Builds a SimpleElementViewModel holding only the target id and uses it both for the
        /// usage query and for the delete itself.
        /// </summary>
        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync) {
            var deletionWrapper = new SimpleElementViewModel();
            deletionWrapper.Init(this.DevianceContextEntityId, null);

            ElementUsageContextViewModel elementUsages = GetElementUsages(deletionWrapper);

            // A null result, which includes an operation result of another type turned into null
            // by the 'as' cast, counts as unused, so the signal is deleted.
            if(elementUsages != null && elementUsages.UsageEntries.Count > 0) {
                // The error names the signal through the context view model's TryGetName, falling
                // back to "Signal".
                WriteSignalUsagesError(contextViewModel.TryGetName() ?? "Signal", elementUsages);
            } else {
                ViewModelService.DeleteViewModel(deletionWrapper, executeAsync);
            }
        }

        private ElementUsageContextViewModel GetElementUsages(ViewModel element) {
            // Passes the element both as the operation target and as its only input, with nothing
            // to refresh.
            return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "GetElementUsages", element, element, Enumerable.Empty<ViewModel>()) as ElementUsageContextViewModel;
        }
        
        private void WriteSignalUsagesError(string signalName, ElementUsageContextViewModel signalUsages) {
            var usages = new List<string>();
            // Formats each usage with its owner when an owner id exists. For example, stereotype
            // "Port", name "p1", owner stereotype "Block" and owner "B1" give "Port 'p1' of Block
            // 'B1'", and without an owner just "Port 'p1'".
            foreach(var usage in signalUsages.UsageEntries) {
                if(usage.ElementOwnerId != null) {
                    usages.Add(String.Format("{0} '{1}' of {2} '{3}'", usage.ElementStereoTypeName, usage.ElementName, usage.ElementOwnerStereoTypeName, usage.ElementOwnerName));
                } else {
                    usages.Add(String.Format("{0} '{1}'", usage.ElementStereoTypeName, usage.ElementName));
                }
            }
            // The message parameters are the signal name followed by all usage texts joined with
            // ", ".
            var errorParamsList = new List<string>{ signalName, String.Join(", ", usages)};
            string localizedString = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("BlockComponent_Exceptions_CouldNotDeleteUsedSignal", errorParamsList);
            // The localized text is reported as a GeneralError with an empty second argument.
            ErrorProvider.Instance.AddError(new GeneralError(localizedString, ""));
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName) {
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Returning true directs the base delete flow to use the reference check that
        /// TryGetElementNameAndReferences supplies.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out System.Collections.Generic.IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

    }

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(300)]
    public class SignalCommandsGotoDiagramsCommand : GenericViewModelCommand {

        /// <summary>
        /// A null dialog model ends the command silently; otherwise the model is removed from the
        /// factory once the dialog closes, whatever the result.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            if (viewModelToShow == null) {
                return;
            }
            ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView, contextViewModel, result => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true); });
        }


        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel) {
            // Falls back to the context view model's EntityId when DevianceContextEntityId is
            // null.
            return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId ?? contextViewModel.EntityId);
        }
    }

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent()]
    [CommandPosition(400)]
    public class SignalCommandsGotoDefinitionCommand : GenericExecuteCmd {
        protected override string ModelServiceId 
        { 
            get {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }
        protected override string OperationId 
        { 
            get 
            { 
                return "QueryBrowserForGotoSemanticElement"; 
            }
        }

        /// <summary>
        /// Only the invoking view model is refreshed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) {
            return new List<ViewModel> { contextViewModel };
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView) {
            // Overload for the user interface, which returns nothing; the ViewModel-returning
            // overload below hands back the queried context browser.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) {
            // Yields exactly one input view model, built from DevianceContextEntityId.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync) {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                executeAsync);
        }
    }

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty")]
    [CommandPosition(500)]
    public class SignalCommandsCreateSignalPropertyCommand : GenericCreateViewWithDialogCmd<SignalPropertyDialogModel> {
        
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SignalPropertyDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }
    }
}
