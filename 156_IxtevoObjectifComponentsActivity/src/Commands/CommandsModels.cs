/*
 * Defines the context commands for four activity entity wrapper types, each bound to its type by
 * the GenericeCommandForEntityType attribute and numbered by CommandPosition. Four of the classes
 * are goto-definition commands with identical bodies. Each passes the browser service id, the goto
 * operation, DevianceContextEntityId and the context view model as its only refresh target to
 * GotoDefinitionService, either to navigate or to return a browser view model. Earned value chart
 * instances also get delete, dialog-based edit and three link commands that hand
 * DevianceContextEntityId to LinkCreatorService. Goto commands require Read access, edit and link
 * commands require Write, and the delete command declares no access attribute.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// The GotoDefinitionCommand's execute command.
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class EarnedValueAnalysisCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Names the service that the goto-definition request is routed to. Together with
        /// OperationId it is passed unchanged to both GotoDefinitionService calls below, so the two
        /// values must stay a matching pair.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// The operation invoked on that service. The same literal appears in all four
        /// goto-definition commands in this file.
        /// </summary>
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        /// <summary>
        /// Only the view model the command was invoked from is refreshed. Each call builds a new
        /// single-item list, so no list instance is shared between invocations.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Keeps the base class's choice between synchronous and asynchronous execution. Only the
        /// view-based Execute overload uses this value; the other overload takes the flag from its
        /// caller.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Navigation entry point. It forwards the entity id, the service and operation pair, the
        /// refresh list and the async flag to GotoDefinition, followed by the fixed arguments null,
        /// true and false. contextView is not used.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        /// <summary>
        /// Yields exactly one input view model, built from DevianceContextEntityId. Because this is
        /// an iterator, GetInputViewModel runs only when the sequence is enumerated, not when this
        /// method is called.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId, null);
        }

        /// <summary>
        /// Query variant that returns a view model instead of navigating. It passes the same
        /// leading arguments as the overload above, but the async flag comes from the caller and
        /// only a single trailing null follows.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
    /// <summary>
    /// The GotoDefinitionCommand's execute command.
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class BurnupChartInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Same wiring as the EarnedValueAnalysis goto command, differing only in the entity type
        /// attribute. Any change to the service id, operation or argument list has to be repeated
        /// in all four copies to keep them consistent.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId, null);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
    /// <summary>
    /// The GotoDefinitionCommand's execute command.
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class CumulativeFlowDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Third copy of the goto-definition command, bound to the cumulative flow diagram wrapper
        /// at the same position, 700.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId, null);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
    /// <summary>
    /// The DeleteCommand's execute command.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
    public class EarnedValueChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Delete command for earned value chart instances. The choice of async execution is left
        /// entirely to GenericDeleteViewCmd.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Whether deletion is offered is decided entirely by the base class.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// The confirmation caption is a fixed localized resource and does not depend on the item
        /// being deleted.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmCaption");
        }

        /// <summary>
        /// Fills the localized question's format item with a name. The element name resolved for
        /// DevianceContextEntityId is preferred, and the view model's own name from TryGetName is
        /// used only when that lookup returns false. Example: with a format of "Delete {0}?" and an
        /// element named "Q3 Chart", the result is "Delete Q3 Chart?".
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string elementName;
            if (ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName))
            {
                return string.Format(LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmQuestion"), elementName);
            }
            // Fallback path: reached when no element name was found, so elementName is ignored
            // here.
            return string.Format(LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmQuestion"),
                ViewModelExtension.TryGetName(contextViewModel));
        }

        /// <summary>
        /// Runs the base delete flow without change.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Overridden to true, which turns on the reference check. TryGetElementNameAndReferences
        /// below supplies the name and reference list for that check.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get { return true; }
        }

        /// <summary>
        /// Looks up the name and references for DevianceContextEntityId rather than for the context
        /// view model itself. The bool reports whether the lookup succeeded, and both out values
        /// come straight from ViewModelExtension.
        /// </summary>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
    /// <summary>
    /// The EditCommand's execute command.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class EarnedValueChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<EarnedValueChartInstanceDialogModel>
    {
        /// <summary>
        /// Edit uses EarnedValueChartInstanceDialogModel. The async decision stays with the base
        /// class, which also receives the dialog model here.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, EarnedValueChartInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// HasWriteAccessKind is checked only after the base setup has run. When it is false the
        /// dialog is made read-only; otherwise IsReadOnly keeps whatever value the base setup left.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, EarnedValueChartInstanceDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
    /// <summary>
    /// The CreateLinkFileCommand's execute command.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class EarnedValueChartInstanceCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Saves the chart instance identified by DevianceContextEntityId as a link file, passing
        /// null as the last argument. The Try result is not examined, and contextView is unused.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }
    /// <summary>
    /// The CreateHyperlinkCommand's execute command.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class EarnedValueChartInstanceCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Same pattern as the link-file command, but it calls TrySaveArtefactAsHyperlink for the
        /// same entity id.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
        }
    }
    /// <summary>
    /// The CreateLinkMailCommand's execute command.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class EarnedValueChartInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Same pattern again, calling TryCreateLinkMail for the chart instance with a null final
        /// argument.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, null);
        }
    }
    /// <summary>
    /// The GotoDefinitionCommand's execute command.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class EarnedValueChartInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Fourth copy of the goto-definition wiring. It sits at position 600, after the chart
        /// instance's delete, edit and link commands at positions 100 to 500, rather than at 700
        /// like the other three.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId, null);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
