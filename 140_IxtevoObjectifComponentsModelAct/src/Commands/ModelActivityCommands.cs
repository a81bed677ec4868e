/*
 * Provides the context-menu commands for activity diagram views. Three node types (fork/join,
 * initial and object) share one show-links pattern: the entries the user selected in a
 * node-context dialog become diagram edges, and the available node and relationship builders are
 * listed for that dialog. The remaining commands call service operations that are named by string
 * identifiers through ViewModelService.ExecuteOperation. The window command opens the diagram that
 * holds the refined action. The action-node commands refine an action, delete its refinement, or
 * let the user pick an activity for the action to call. The enable checks read the action's
 * RefiningActivityDiagramId and CalledModelActivityId, so refining and calling are offered only
 * while neither id is set.
 */
using System.Collections.Generic;
using System.Linq;
using RiaViewModel = Ixtevo.RiaFramework.RiaViewModel;
using RiaDiagram = Ixtevo.RiaFramework.RiaDiagram;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ======================================================================
    // Commands for ActivityForkJoinNodeView
    // ======================================================================

    // generated from ShowNodeContextLinksCommand
    [RiaViewModel.Commands.CommandPosition(400)]
    public class ActivityForkJoinNodeViewShowLinksCommand : RiaDiagram.Commands.ShowNodeContextLinksCommand<ActivityForkJoinNodeViewModel>
    {
        /// <summary>
        /// Casts nodeContextViewModel directly to ShowNodeContextDialogModel, so any other view
        /// model type throws InvalidCastException. The method only appends to linksToInsert and
        /// never clears it, so anything the caller already put there stays ahead of the new edges.
        /// With no selected entries, the list is left unchanged.
        /// </summary>
        protected override void BuildContextLinks(RiaViewModel.ViewModel nodeContextViewModel, RiaDiagram.DiagramViewModel diagramViewModel, ActivityForkJoinNodeViewModel contextViewModel, List<RiaDiagram.GraphEdgeViewModel> linksToInsert)
        {
            // Only entries the user ticked are turned into links. Edges are appended in entry
            // order, so the insertion order follows the dialog's order.
            foreach(var entry in ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The builder is looked up separately for each entry by its relationship view-data
                // name, so two selected entries of different relationship kinds each go through
                // their own builder.
                var edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                // Each entry passes its direction, relationship id and other element id, and the
                // node view model is the context end of every edge built.
                var edges = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(edges);
            }
        }

        /// <summary>
        /// Packages only the node's SemanticElementId into a new context-information view model. No
        /// other state of the node is passed along.
        /// </summary>
        protected override  RiaViewModel.ViewModel GetNodeSemanticElementInformation(ActivityForkJoinNodeViewModel contextViewModel)
        {
            var nci = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
            // InitNew is called on each new view model before its properties are filled, the same
            // order used in GetAvailableBuilderInformation.
            nci.InitNew();
            nci.SemanticElementId = contextViewModel.SemanticElementId;
            return nci;
        }

        /// <summary>
        /// Because this is an iterator, no builder is fetched until the caller starts enumerating.
        /// The node-builder entries always come before the relationship-builder entries. If there
        /// are no builders, the sequence is empty.
        /// </summary>
        protected override IEnumerable<RiaViewModel.ViewModel> GetAvailableBuilderInformation(RiaDiagram.DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = RiaDiagram.DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var nodeBuilder in nodeBuilders)
            {
                var nc = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel();
                nc.InitNew();
                nc.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return nc;
            }
            // Edge builders are only requested after every node-builder entry has been consumed,
            // so a caller that stops enumerating early never triggers this lookup.
            var edgeBuilders = RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var edgeBuilder in edgeBuilders)
            {
                var rc = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel();
                rc.InitNew();
                rc.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return rc;
            }
        }

        /// <summary>
        /// These identifiers are plain strings handed to the base command. A misspelling is not
        /// caught at compile time, and the same four values are repeated in each show-links
        /// command.
        /// </summary>
        protected override string DiagramContextCommandsServiceId =>  "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
    }

    // ======================================================================
    // Commands for ActivityInitialNodeView
    // ======================================================================

    // generated from ShowNodeContextLinksCommand
    [RiaViewModel.Commands.CommandPosition(400)]
    public class ActivityInitialNodeViewShowLinksCommand : RiaDiagram.Commands.ShowNodeContextLinksCommand<ActivityInitialNodeViewModel>
    {
        /// <summary>
        /// Same logic as the fork/join command, typed for ActivityInitialNodeViewModel. A change to
        /// one copy has to be repeated in the other two.
        /// </summary>
        protected override void BuildContextLinks(RiaViewModel.ViewModel nodeContextViewModel, RiaDiagram.DiagramViewModel diagramViewModel, ActivityInitialNodeViewModel contextViewModel, List<RiaDiagram.GraphEdgeViewModel> linksToInsert)
        {
            foreach(var entry in ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                var edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                var edges = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(edges);
            }
        }

        /// <summary>
        /// Like the other node commands, only SemanticElementId is carried into the new
        /// context-information view model.
        /// </summary>
        protected override  RiaViewModel.ViewModel GetNodeSemanticElementInformation(ActivityInitialNodeViewModel contextViewModel)
        {
            var nci = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
            nci.InitNew();
            nci.SemanticElementId = contextViewModel.SemanticElementId;
            return nci;
        }

        /// <summary>
        /// Lists node-builder information first, then relationship-builder information, and does so
        /// lazily, exactly as in the fork/join command.
        /// </summary>
        protected override IEnumerable<RiaViewModel.ViewModel> GetAvailableBuilderInformation(RiaDiagram.DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = RiaDiagram.DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var nodeBuilder in nodeBuilders)
            {
                var nc = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel();
                nc.InitNew();
                nc.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return nc;
            }
            var edgeBuilders = RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var edgeBuilder in edgeBuilders)
            {
                var rc = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel();
                rc.InitNew();
                rc.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return rc;
            }
        }

        /// <summary>
        /// Same string identifiers as the other show-links commands. They must be kept in step by
        /// hand.
        /// </summary>
        protected override string DiagramContextCommandsServiceId =>  "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
    }

    // ======================================================================
    // Commands for ActivityObjectNodeView
    // ======================================================================

    // generated from ShowNodeContextLinksCommand
    [RiaViewModel.Commands.CommandPosition(400)]
    public class ActivityObjectNodeViewShowLinksCommand : RiaDiagram.Commands.ShowNodeContextLinksCommand<ActivityObjectNodeViewModel>
    {
        /// <summary>
        /// Same logic as the fork/join command, typed for ActivityObjectNodeViewModel.
        /// </summary>
        protected override void BuildContextLinks(RiaViewModel.ViewModel nodeContextViewModel, RiaDiagram.DiagramViewModel diagramViewModel, ActivityObjectNodeViewModel contextViewModel, List<RiaDiagram.GraphEdgeViewModel> linksToInsert)
        {
            foreach(var entry in ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                var edgeContextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
                var edges = BuildLinksByExtension(edgeContextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
                linksToInsert.AddRange(edges);
            }
        }

        /// <summary>
        /// Only SemanticElementId is carried over; a node with a default id passes that default
        /// value unchanged.
        /// </summary>
        protected override  RiaViewModel.ViewModel GetNodeSemanticElementInformation(ActivityObjectNodeViewModel contextViewModel)
        {
            var nci = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
            nci.InitNew();
            nci.SemanticElementId = contextViewModel.SemanticElementId;
            return nci;
        }

        /// <summary>
        /// Yields node-builder entries before relationship-builder entries; nothing is fetched
        /// until enumeration starts.
        /// </summary>
        protected override IEnumerable<RiaViewModel.ViewModel> GetAvailableBuilderInformation(RiaDiagram.DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = RiaDiagram.DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (var nodeBuilder in nodeBuilders)
            {
                var nc = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel();
                nc.InitNew();
                nc.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return nc;
            }
            var edgeBuilders = RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (var edgeBuilder in edgeBuilders)
            {
                var rc = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel();
                rc.InitNew();
                rc.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return rc;
            }
        }

        /// <summary>
        /// Same string identifiers as the two show-links commands above.
        /// </summary>
        protected override string DiagramContextCommandsServiceId =>  "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
    }

    // ======================================================================
    // Commands for ActivityDiagramWindowView
    // ======================================================================

    // generated from ExecuteCmd
    [RiaViewModel.Commands.CommandPosition(1400)]
    [RiaViewModel.Commands.CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    public class ActivityDiagramWindowOpenDiagramWithRefinedActionCommand : RiaViewModel.Commands.ExecuteCmd<ActivityDiagramWindowModel>
    {
        /// <summary>
        /// The service and operation named here are what the Execute overload below passes to
        /// ExecuteOperation.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService";
        protected override string OperationId => "GetDiagramWithRefinedAction";

        /// <summary>
        /// Disabled for a null window model, and enabled only when RefinedModelActivityElementId
        /// differs from its type's default value, meaning a refined activity element is recorded.
        /// </summary>
        public override bool CanExecute(ActivityDiagramWindowModel contextViewModel)
        {
            if (contextViewModel == null) return false;
            return (contextViewModel.RefinedModelActivityElementId != default);
        }

        /// <summary>
        /// Runs the operation through the two-argument overload, with the async flag taken from
        /// GetExecuteAsync. A result that is null or not an ActivityDiagramWindowModel opens
        /// nothing and gives no message.
        /// </summary>
        public override void Execute(ActivityDiagramWindowModel contextViewModel, object contextView)
        {
            var updatedViewModel = Execute(contextViewModel, GetExecuteAsync(contextViewModel)) as ActivityDiagramWindowModel;
            if (updatedViewModel != null)
                CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(updatedViewModel);
        }

        public override RiaViewModel.ViewModel Execute(ActivityDiagramWindowModel contextViewModel, bool executeAsync)
        {
            // Both lists stay empty, so this operation asks for no view models to be refreshed or
            // added. This command does not override GetViewModelsToRefresh.
            var viewModelsToRefresh = new List<RiaViewModel.ViewModel>();
            var viewModelsToAdd = new List<RiaViewModel.ViewModel>();
            // The "as" cast returns null rather than throwing when the operation returns some
            // other view model type. Execute above relies on that null check.
            return RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, viewModelsToAdd, viewModelsToRefresh, executeAsync) as ActivityDiagramWindowModel;
        }
    }

    // ======================================================================
    // Commands for ActivityActionNodeView
    // ======================================================================

    // generated from ExecuteCmd
    [RiaViewModel.Commands.CommandPosition(1500)]
    [RiaViewModel.Commands.CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class ActivityActionNodeViewRefineCommand : RiaViewModel.Commands.ExecuteCmd<ActivityActionNodeViewModel>
    {
        /// <summary>
        /// RefineAction on the model-activity service is what the Execute overload below calls.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService";
        protected override string OperationId => "RefineAction";

        /// <summary>
        /// Enabled only when the action has neither a refining diagram nor a called activity,
        /// meaning both ids are at their default. It returns false for a null node or a null
        /// ActivityElement. The call-activity command uses the same condition, so once either id is
        /// set, both commands are disabled.
        /// </summary>
        public override bool CanExecute(ActivityActionNodeViewModel contextViewModel)
        {
            if (contextViewModel == null) return false;
            if (contextViewModel.ActivityElement == null) return false;
            return ((contextViewModel.ActivityElement.RefiningActivityDiagramId == default) && (contextViewModel.ActivityElement.CalledModelActivityId == default));
        }

        /// <summary>
        /// Returns just the node itself. The Execute overload below builds its own list with the
        /// same node instead of calling this method, so a change here must be repeated there.
        /// </summary>
        protected override List<RiaViewModel.ViewModel> GetViewModelsToRefresh(ActivityActionNodeViewModel contextViewModel)
        {
            return new List<RiaViewModel.ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Leaves the choice between synchronous and asynchronous execution wholly to the base
        /// command.
        /// </summary>
        protected override bool GetExecuteAsync(ActivityActionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The refine operation is expected to return a window model, which is then opened as a
        /// document. A null or differently typed result is ignored.
        /// </summary>
        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            var updatedViewModel = Execute(contextViewModel, GetExecuteAsync(contextViewModel)) as ActivityDiagramWindowModel;
            if (updatedViewModel != null)
                CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(updatedViewModel);
        }

        public override RiaViewModel.ViewModel Execute(ActivityActionNodeViewModel contextViewModel, bool executeAsync)
        {
            // The node is passed for refresh so that its state, which the CanExecute checks of the
            // action-node commands read, can be brought up to date after the operation.
            var viewModelsToRefresh = new List<RiaViewModel.ViewModel> { contextViewModel };
            var viewModelsToAdd = new List<RiaViewModel.ViewModel>();
            return RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, viewModelsToAdd, viewModelsToRefresh, executeAsync) as ActivityDiagramWindowModel;
        }
    }

    // generated from ExecuteCmd
    [RiaViewModel.Commands.CommandPosition(1600)]
    [RiaViewModel.Commands.CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Delete)]
    public class ActivityActionNodeViewDeleteRefinementCommand : RiaViewModel.Commands.ExecuteCmd<ActivityActionNodeViewModel>
    {
        /// <summary>
        /// DeleteRefinement is run by the base ExecuteCmd, which reads this id and ModelServiceId.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService";
        protected override string OperationId => "DeleteRefinement";

        /// <summary>
        /// Enabled only when a refining diagram id is set; CalledModelActivityId plays no part
        /// here. A null node or a null ActivityElement disables the command.
        /// </summary>
        public override bool CanExecute(ActivityActionNodeViewModel contextViewModel)
        {
            if (contextViewModel == null) return false;
            if (contextViewModel.ActivityElement == null) return false;
            return ((contextViewModel.ActivityElement.RefiningActivityDiagramId != default));
        }

        /// <summary>
        /// Only the node itself is listed for refresh after the refinement is deleted.
        /// </summary>
        protected override List<RiaViewModel.ViewModel> GetViewModelsToRefresh(ActivityActionNodeViewModel contextViewModel)
        {
            return new List<RiaViewModel.ViewModel> { contextViewModel };
        }

        /// <summary>
        /// The async decision is delegated unchanged to the base command.
        /// </summary>
        protected override bool GetExecuteAsync(ActivityActionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Unlike the refine command, this override opens no document. Execution and result
        /// handling are left entirely to the base ExecuteCmd.
        /// </summary>
        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    // generated from SelectFromDialogAndProcessCmd
    [RiaViewModel.Commands.CommandPosition(1700)]
    [RiaViewModel.Commands.CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    public class ActivityActionNodeViewCallActivityCommand : RiaViewModel.Commands.SelectFromDialogAndProcessCmd<ActivityActionNodeViewModel, CoreViewModels.SelectElementDialogModel>
    {
        /// <summary>
        /// The browser-service query that QueryDialog uses to build the selection dialog, not a
        /// model-activity operation.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryElementBrowserAndPreloadFirstInput";

        /// <summary>
        /// Offered only when the action calls no activity and has no refining diagram, the same
        /// state in which refine is offered.
        /// </summary>
        public override bool CanExecute(ActivityActionNodeViewModel contextViewModel)
        {
            if (contextViewModel == null) return false;
            if (contextViewModel.ActivityElement == null) return false;
            return ((contextViewModel.ActivityElement.CalledModelActivityId == default) && (contextViewModel.ActivityElement.RefiningActivityDiagramId == default));
        }

        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            // QueryDialog and ProcessSelection read ActivityElement without checking it, so this
            // guard stops the base flow before they run for a null node or a null element.
            if ((contextViewModel == null) || (contextViewModel.ActivityElement == null)) return;
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// When this is reached after CanExecute, CalledModelActivityId is still default. The
        /// preload id is then the default value and the expansion below is skipped. Both take
        /// effect only when Execute runs for an action that already calls an activity.
        /// </summary>
        public override CoreViewModels.SelectElementDialogModel QueryDialog(ActivityActionNodeViewModel contextViewModel)
        {
            // The object initializer assigns PreLoadedEntityId before InitNew runs on the next
            // statement. That is the reverse of the order used for the other view models in this
            // file.
            var queryBrowserInfo = new CoreViewModels.QueryBrowserInfoModel
                                       {
                                           PreLoadedEntityId = contextViewModel.ActivityElement.CalledModelActivityId
                                       };
            queryBrowserInfo.InitNew();
            var typeFilter = GetTypeFilter();
            var stereoFilter = GetStereoTypeFilter();
            // The type filter and the stereotype filter are passed in that order, together with an
            // empty view-model array. The direct cast throws if the operation returns a view model
            // of another type.
            var retVal = (CoreViewModels.SelectElementDialogModel) RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, queryBrowserInfo, new []{ typeFilter, stereoFilter}, new RiaViewModel.ViewModel[0]);

            // Expands the browser to the currently called activity only when one is set, so the
            // user starts at the existing choice.
            if (contextViewModel.ActivityElement.CalledModelActivityId != default)
            {
                CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(retVal, contextViewModel.ActivityElement.CalledModelActivityId);
            }
            return retVal;
        }

        /// <summary>
        /// Stores the pick only when the selected element is an ActivityViewModel. A null selection
        /// or a selected package fails the "is" test and leaves the id unchanged. The update below
        /// still runs in every case.
        /// </summary>
        public override IEnumerable<RiaViewModel.ViewModel> ProcessSelection(ActivityActionNodeViewModel contextViewModel, CoreViewModels.SelectElementDialogModel dialogModel)
        {        
            if (dialogModel.SelectedElement is ActivityViewModel)
            {
                contextViewModel.ActivityElement.CalledModelActivityId = dialogModel.SelectedElement.EntityId;
            }
            // Pushes the node, possibly changed, through the update using itself as both target
            // and source.
            RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
            // Returning null means the command hands back no further view models to add.
            return null;
        }

        /// <summary>
        /// Matches elements in every collection ("*") that are of type IPackage or of type
        /// ModelActivity. The second condition is joined to the first with OR; the first has no
        /// operator because nothing comes before it.
        /// </summary>
        private static RiaFilter.Filter GetTypeFilter()
        {
            var condition = new RiaFilter.CombinedCondition();
            condition.AddSubCondition(new RiaFilter.PredicateCondition { PredicateType="IsOfType",Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            condition.AddSubCondition(new RiaFilter.PredicateCondition { PredicateType="IsOfType",Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity", CombinationOperatorToPreviousCondition=RiaFilter.Operator.OR });

            return new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };
        }

        /// <summary>
        /// Restricts the Packages collection of IPackage contexts with the
        /// AnyElementInHierarchyHasStereotype predicate, whose parameter is "ModelActivity".
        /// </summary>
        private static RiaFilter.Filter GetStereoTypeFilter()
        {
            var filter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new RiaFilter.PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "ModelActivity" }
            };

            return filter;
        }

    }

}
