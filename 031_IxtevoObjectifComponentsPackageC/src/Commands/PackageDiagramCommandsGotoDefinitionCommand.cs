/*
 * Provides the Go To Definition command for PackageDiagram entities and PackageDiagramRevision
 * counterparts, at command position 600, requiring read access and marked independent of the
 * session context. It defines no navigation logic of its own. Both Execute overloads delegate to
 * GotoDefinitionService with DevianceContextEntityId, the BrowserService identifier and the
 * QueryBrowserForGotoSemanticElement operation from the properties below. Only the context view
 * model is listed for refresh. The single input view model is obtained from the same service, so
 * the class keeps no fields and carries nothing between calls.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using WorkspaceViewModels = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Implementation of GotoDefinition command for Package.
    /// 
    /// [Created by "CommandsModelDesigner", can be modified]
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType(typeof(PackageDiagram))]
    [GenericeCommandForEntityType(typeof(PackageDiagramRevision))]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PackageDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// The server side ModelService to invoke the Execute method on
        /// </summary>
        protected override string ModelServiceId
        {
            // Identifier string of the model service the request is sent to; editing it redirects
            // the command to a different service.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// The operation to invoke on the ModelService
        /// </summary>
        protected override string OperationId
        {
            // Operation name paired with ModelServiceId in every call to GotoDefinitionService
            // below.
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        /// <summary>
        /// Not needed. Just to avoid the default behavior of refreshing all views.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <returns></returns>
        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Returns a new list containing only the context view model; a new instance per call
            // keeps callers from sharing one list.
            return new System.Collections.Generic.List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Used when the command is triggered from a view: async mode comes from
            // GetExecuteAsync, and the closing null, true and false arguments are passed through
            // to the service unchanged.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId,
                 ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Because this uses yield, the service call is deferred until enumeration; the
            // sequence always holds one element.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {               
            // Overload where the caller supplies executeAsync directly; whatever view model the
            // service returns is returned as the command result.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId,
                 ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
