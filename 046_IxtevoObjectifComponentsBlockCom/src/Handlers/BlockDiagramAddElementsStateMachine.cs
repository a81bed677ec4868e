/*
 * Handles a left click on a block diagram by turning the click into an unzoomed insert position,
 * showing a dialog for choosing existing model elements, and placing one node per chosen element
 * on the diagram. LeftButtonDown stores InsertPosition, QueryDialog builds three filters and
 * executes a browser service operation to get the dialog model, and ProcessSelection builds nodes
 * from the selection starting at InsertPosition. InsertPosition is the state these steps share, so
 * LeftButtonDown or Init must set it before QueryDialog or ProcessSelection read it. A node that
 * overlaps or leaves its lane is removed and stops the loop, and any exception removes every node
 * built so far before it is rethrown.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// This class implements a semantic state machine for adding elements to a block diagram.
    /// </summary>
    [AddHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    public class BlockDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
    {
        /// <summary>
        /// ModelServiceId with OperationId name the service operation QueryDialog executes to get
        /// the selection dialog model; DiagramServiceId with InsertOperationId name the operation
        /// ProcessSelection executes once nodes have been built.
        /// </summary>
        private string ModelServiceId { get; } = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private string DiagramServiceId { get; } = "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        private string InsertOperationId { get; } = "InsertIntermediaryNodesAndEdges";
        private string OperationId { get; } = "QueryBrowserForSelectElements";
        /// <summary>
        /// Insert point in diagram coordinates divided by zoom; written by LeftButtonDown or Init
        /// and read by GetDiagramLaneAtInsertPosition and ProcessSelection, which also moves it
        /// forward as it places nodes.
        /// </summary>
        private SemanticPoint InsertPosition { get; set; }

        /// <summary>
        /// Gets view models to refresh  affected by adding elements to the diagram.
        /// </summary>
        private List<ViewModel> GetViewModelsToRefresh(BlockDiagramWindowModel contextViewModel)
        {
            // Only the diagram itself is returned; QueryDialog passes this list as the views to
            // lock while the browser operation runs.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// To show a dialog and allow the user to add elements to the graph.
        /// </summary>
        /// <param name="semanticEventParams">Semantic event data.</param>
        /// <returns>The semantic event handling result.</returns>
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // Both casts use as, so a click on any view model that is not a
            // BlockDiagramWindowModel yields null and takes the early return below.
            var eventParams = semanticEventParams as LeftButtonDownEventParams;
            var contextViewModel = eventParams.ViewModel as BlockDiagramWindowModel;

            if (contextViewModel == null)
            {
                // The state machine deactivates itself; the response is UnhandledSafe when the
                // override of IsValidAddElementsContextViewModel accepts the view model, such as a
                // block diagram lane or region, and Unhandled otherwise.
                IsActive = false;
                return IsValidAddElementsContextViewModel(eventParams.ViewModel)
                    ? HandlerResponse.UnhandledSafe
                    : HandlerResponse.Unhandled;
            }

            // SemanticPoint is a reference type, since its members are assigned through the
            // property, so the division below also changes the event's own point object.
            this.InsertPosition = eventParams.SemanticPoint;
            // Converts screen coordinates to zoom 1: a click at X 300 with Zoom 1.5 gives 200, and
            // X 301 gives 200.67, rounded to 201.
            InsertPosition.X = System.Math.Round(InsertPosition.X / contextViewModel.Zoom);
            InsertPosition.Y = System.Math.Round(InsertPosition.Y / contextViewModel.Zoom);

            var selectElements = (SelectElementsDialogModel)QueryDialog(contextViewModel);
            // Nodes are built only when the dialog returns true; cancelling changes nothing, yet
            // the click is still reported as handled.
            if (ViewModelService.ViewService.ShowDialog(selectElements, eventParams.ContainerWindow))
            {
                ProcessSelection(contextViewModel, selectElements, true);
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
        {
            // Lets a caller set the insert position before calling QueryDialog and
            // ProcessSelection directly; only the position is stored.
            this.InsertPosition = insertPosition;
        }

        /// <summary>
        /// To show a dialog and allow the user to add elements to the graph.
        /// </summary>
        /// <param name="contextViewModel">The associated diagram context.</param>
        public ViewModel QueryDialog(DiagramViewModel contextViewModel)
        {
            // The cast throws InvalidCastException for any diagram that is not a
            // BlockDiagramWindowModel.
            var diagramViewModel = (BlockDiagramWindowModel)contextViewModel;
            var diagramLane = GetDiagramLaneAtInsertPosition(diagramViewModel);
            // ownerPackage is the package of the lane under the insert position, or null when no
            // lane is there or the lane has no package.
            var ownerPackage = diagramLane != null && diagramLane.PackageId != null
                ? diagramLane.PackageId
                : null;

            // ToList enumerates the builders once, because both filter builders below enumerate
            // them again with Count and foreach.
            var nodeBuilders = DiagramElementService.GetDiagramElementNodeBuilders(diagramViewModel).ToList();
            var stereotypeFilter = BuildStereotypeFilter(nodeBuilders);
            // ownerPackage?.Id passes null when there is no lane package, which leaves the fixed
            // types unrestricted by package hierarchy.
            var typeAndContextFilter = BuildTypeFilter(nodeBuilders, ownerPackage?.Id);
            var excludedNodesFilter = BuildEntityIdFilter(diagramViewModel);
            var loadOnDemand = false;
            var viewsToLock = GetViewModelsToRefresh(diagramViewModel);
            EntityId expandEntityId = null;
            // The lane package is expanded when it has list access; the diagram owner is tried
            // only when there is no lane package at all, so a lane package without list access
            // means nothing is expanded.
            if (ownerPackage != null && ownerPackage.HasListAccessKind())
            {
                expandEntityId = ownerPackage;
            }
            else if (ownerPackage == null && diagramViewModel.OwnerEntityId != null && diagramViewModel.OwnerEntityId.HasListAccessKind())
            {
                expandEntityId = diagramViewModel.OwnerEntityId;
            }

            // Without an entity to expand, the diagram itself is passed as the browser info
            // argument.
            ViewModel queryBrowserInfo = diagramViewModel;
            if (expandEntityId != null)
            {
                queryBrowserInfo = new QueryBrowserInfoModel { PreLoadedEntityId = expandEntityId, LoadPreloadedEntityChildren = true };
                queryBrowserInfo.InitNew(null); //Set unique id
            }

            // The filters are passed in order type and context, stereotype, excluded ids, with
            // loadOnDemand false.
            var result = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, diagramViewModel, queryBrowserInfo, new[] { typeAndContextFilter, stereotypeFilter, excludedNodesFilter }, viewsToLock, loadOnDemand);
            if (expandEntityId != null)
            {
                // Runs after the operation because it needs the returned dialog model to expand.
                BrowserService.ExpandSelectElementBrowserWithChildren(result, expandEntityId);
            }

            //Only show editable base type elements automatically in selection list
            result.AddValidViewModelType(typeof(BlockViewModel));
            result.AddValidViewModelType(typeof(BlockInterfaceViewModel));
            result.AddValidViewModelType(typeof(UnitViewModel));
            result.AddValidViewModelType(typeof(QuantityKindViewModel));
            result.AddValidViewModelType(typeof(BlockValueTypeViewModel));
            result.AddValidViewModelType(typeof(FlowSpecificationViewModel));
            result.AddValidViewModelType(typeof(SignalViewModel));

            //Manually enabled diagrams
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
            result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");

            // Returned as ViewModel; LeftButtonDown and ProcessSelection cast it back to
            // SelectElementsDialogModel.
            return result;
        }

        private BlockDiagramLaneViewModel GetDiagramLaneAtInsertPosition(DiagramViewModel diagramViewModel)
        {
            // A 1 by 1 rectangle at the insert point; the first lane among the nodes containing it
            // is returned, or null when the point lies in no lane.
            var pos = new Rectangle(InsertPosition.X, InsertPosition.Y, 1, 1);
            return diagramViewModel.GetNodeContainingRegionOrLane(pos).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
        }

        /// <summary>
        /// Processes the selected elements.
        /// </summary>
        /// <param name="contextViewModel">Context view model for diagram.</param>
        /// <param name="dialogModel">Selected elements.</param>
        /// <param name="executeAsnyc">Async flag.</param>
        public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc)
        {
            // Both casts throw InvalidCastException for other view model types.
            var diagramViewModel = (BlockDiagramWindowModel)contextViewModel;
            var selected = (SelectElementsDialogModel)dialogModel;
            // The lane is taken at the starting position, before the loop below moves it, and
            // every placed node must stay in this same lane.
            var lane = GetDiagramLaneAtInsertPosition(diagramViewModel);

            var nodeList = new List<ViewModel>();
            try
            {
                // position refers to the same object as InsertPosition, so each offset below also
                // moves InsertPosition.
                var position = InsertPosition;
                foreach (var viewModel in selected.SelectedElements)
                {
                    // TryBuildNode covers the seven built-in element types; any other type falls
                    // back to BuildNodeByExtension with plain coordinates.
                    var node = TryBuildNode(diagramViewModel, viewModel, position) ?? BuildNodeByExtension(diagramViewModel, viewModel, position.X, position.Y);

                    // When no node was built, lane2 is set to lane so the lane comparison below
                    // cannot fail for it.
                    var lane2 = node != null
                        ? diagramViewModel.GetNodeContainingRegionOrLane(node).OfType<BlockDiagramLaneViewModel>().FirstOrDefault()
                        : lane;
                    // A node fails when it breaks the overlap constraint against the diagram
                    // regions or lands in a different lane, including leaving every lane; for
                    // example, if the starting lane holds two offsets, a third node at plus 100
                    // falls outside it and stops the loop.
                    if (node != null && (!node.SatisfiesNodeOverlapConstraint(diagramViewModel.Regions.ToList()) || lane2 != lane))
                    {
                        var message = LocalizationService.BuildMessage("Diagram_CreateNewNode_Message_NoFreeSpace");
                        ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));

                        RemoveTemporaryViewModels(diagramViewModel, new List<ViewModel> { node });
                        // break, not continue: the remaining selected elements are skipped, but
                        // nodes already in nodeList are still inserted below.
                        break;
                    }

                    if (node != null)
                    {
                        nodeList.Add(node);
                        // Each placed node moves the next one 50 right and 50 down: a start of
                        // (200, 120) gives (200, 120), (250, 170), (300, 220); unbuildable
                        // elements do not advance the position.
                        position.X += 50;
                        position.Y += 50;
                    }
                    else
                    {
                        // An element with no node builder only reports an error, and the loop goes
                        // on with the next element at the same position.
                        var message = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType", viewModel.GetType().FullName);
                        ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                    }
                }

                if (nodeList.Count > 0)
                {
                    //Force a diagram update so target view (diagram) have valid diagram bounds when new intermediary nodes are added.
                    ViewModelService.ViewService.UpdateAllViews();

                    // All placed nodes are passed in one call, after the views were updated by the
                    // line above.
                    ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagramViewModel, nodeList, new List<ViewModel> { diagramViewModel });

                    var removedNodeReferences = new HashSet<NodeReferenceViewModel>();
                    var addedNodeReferences = new HashSet<NodeReferenceViewModel>();
                    // The two sets are filled by RefreshNodeContext; only the returned list is
                    // used here, to query the affected view models.
                    List<ViewModel> viewModelsToQuery = diagramViewModel.RefreshNodeContext(removedNodeReferences, addedNodeReferences);

                    if (viewModelsToQuery.Any())
                    {
                        // The same list is passed as both arguments, so exactly the returned view
                        // models are updated and queried.
                        ViewModelService.UpdateAndQueryViewModels(viewModelsToQuery, viewModelsToQuery);
                    }
                }
            }
            catch
            {
                // Every node built so far is removed before the original exception is rethrown
                // with throw, which keeps its stack trace.
                RemoveTemporaryViewModels(diagramViewModel, nodeList);
                throw;
            }
        }

        /// <summary>
        /// Gets a filter that includes packages that are part of the semantics
        /// of the supported element types.
        /// </summary>
        private Filter BuildStereotypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
        {
            // Selects from the Packages collection of IPackage contexts, so this filter narrows
            // which packages the browser offers.
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages"
            };

            // Seven built-in stereotype names, followed by every name each node builder adds;
            // duplicates are not removed.
            var semanticStereotypeNames = new List<string> { "Block", "BlockInterface", "Unit", "QuantityKind", "BlockValueType", "FlowSpecification", "Signal" };
            if (nodeBuilders.Count() > 0)
            {
                foreach (var diagramElementNodeBuilder in nodeBuilders)
                {
                    semanticStereotypeNames.AddRange(diagramElementNodeBuilder.SemanticStereotypeNames);
                }
            }

            // The names become one comma separated parameter, beginning
            // "Block,BlockInterface,Unit" and ending with the builder names.
            filter.Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = string.Join(",", semanticStereotypeNames) };

            return filter;
        }

        /// <summary>
        /// Builds filter that filters on context type and semantic type.
        /// </summary>
        private Filter BuildTypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders, string contextPackageId)
        {
            // Applies to IElement contexts in every collection, named by the wildcard.
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            // Builder types already in this list are skipped below so they are not matched twice;
            // repeats among builders are still added.
            var fixtedTypes = new List<string>
            {
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal"
            };
            var semanticTypes = new List<string>();
            if (nodeBuilders.Count() > 0)
            {
                foreach (var diagramElementNodeBuilder in nodeBuilders)
                {
                    foreach (var entityTypeName in diagramElementNodeBuilder.VisibleSemanticEntityTypeNames)
                    {
                        if (!fixtedTypes.Contains(entityTypeName))
                        {
                            semanticTypes.Add(entityTypeName);
                        }
                    }
                }
            }

            // The condition reads: is a package, OR each fixed type (AND under the context package
            // when one is given), OR each extra builder type, OR a hierarchy with an internal
            // block or activity diagram stereotype; the first subcondition carries no operator.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            foreach (var type in fixtedTypes)
            {
                CombinedCondition subcondition;
                subcondition = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.OR };
                subcondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = type });
                // With context package P, a Block matches only inside P's child hierarchy, while
                // packages and the extra builder types match anywhere.
                if (!string.IsNullOrWhiteSpace(contextPackageId))
                {
                    subcondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = contextPackageId, CombinationOperatorToPreviousCondition = Operator.AND });
                }

                condition.AddSubCondition(subcondition);
            }

            foreach (var type in semanticTypes)
            {
                condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = type, CombinationOperatorToPreviousCondition = Operator.OR });
            }

            // Elements whose hierarchy carries one of these two stereotypes also pass.
            condition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = "InternalBlockDiagram,ActivityDiagram", CombinationOperatorToPreviousCondition = Operator.OR });

            filter.Condition = condition;

            return filter;
        }

        /// <summary>
        /// Creates a standard excluded nodes filter.
        /// </summary>
        private Filter BuildEntityIdFilter(BlockDiagramWindowModel diagramViewModel)
        {
            var filter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
            // Negate turns the match into an exclusion, so the diagram's own entity id never
            // appears in the selection list.
            filter.Condition = new PredicateCondition { PredicateType = "ElementHasIdIn", Param = diagramViewModel.EntityId.Id, Negate = true };
            return filter;
        }

        /// <summary>
        /// Checks the element type in a fixed order; each branch also needs CanBeAddedToDiagram for
        /// its node kind, creates the node, wraps the element's entity id in a query-only inner
        /// view model and copies the current X and Y, so later moves of position do not shift it.
        /// </summary>
        private GraphNodeViewModel TryBuildNode(BlockDiagramWindowModel diagramViewModel, ViewModel elementViewModel, SemanticPoint position)
        {
            if (elementViewModel is BlockViewModel && BlockNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "BlockNode"))
            {
                var blockNode = diagramViewModel.CreateItemInBlockNodes(true);
                blockNode.Block = new BlockNodeBlockViewModel();
                blockNode.Block.Init(elementViewModel.EntityId, null);
                blockNode.Block.IsQueryOnly = true;
                blockNode.X = position.X;
                blockNode.Y = position.Y;

                return blockNode;
            }
            else if (elementViewModel is BlockInterfaceViewModel && BlockInterfaceNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "BlockInterfaceNode"))
            {
                var blockInterfaceNode = diagramViewModel.CreateItemInBlockInterfaceNodes(true);
                blockInterfaceNode.BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
                blockInterfaceNode.BlockInterface.Init(elementViewModel.EntityId, null);
                blockInterfaceNode.BlockInterface.IsQueryOnly = true;
                blockInterfaceNode.X = position.X;
                blockInterfaceNode.Y = position.Y;

                return blockInterfaceNode;
            }
            else if (elementViewModel is UnitViewModel && UnitNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "UnitNode"))
            {
                var unitNode = diagramViewModel.CreateItemInUnitNodes(true);
                unitNode.Unit = new UnitNodeUnitViewModel();
                unitNode.Unit.Init(elementViewModel.EntityId, null);
                unitNode.Unit.IsQueryOnly = true;
                unitNode.X = position.X;
                unitNode.Y = position.Y;

                return unitNode;
            }
            else if (elementViewModel is QuantityKindViewModel && QuantityKindNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "QuantityKindNode"))
            {
                var qtyKindNode = diagramViewModel.CreateItemInQuantityKindNodes(true);
                qtyKindNode.QuantityKind = new QuantityKindNodeQuantityKindViewModel();
                qtyKindNode.QuantityKind.Init(elementViewModel.EntityId, null);
                qtyKindNode.QuantityKind.IsQueryOnly = true;
                qtyKindNode.X = position.X;
                qtyKindNode.Y = position.Y;
                return qtyKindNode;
            }
            else if (elementViewModel is BlockValueTypeViewModel && BlockValueTypeNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "BlockValueTypeNode"))
            {
                var valTypeNode = diagramViewModel.CreateItemInValueTypeNodes(true);
                valTypeNode.ValueType = new BlockValueTypeNodeBlockValueTypeViewModel();
                valTypeNode.ValueType.Init(elementViewModel.EntityId, null);
                valTypeNode.ValueType.IsQueryOnly = true;
                valTypeNode.X = position.X;
                valTypeNode.Y = position.Y;
                return valTypeNode;
            }
            else if (elementViewModel is FlowSpecificationViewModel && FlowSpecificationNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "FlowSpecificationNode"))
            {
                var flowSpecificationNode = diagramViewModel.CreateItemInFlowSpecificationNodes(true);
                flowSpecificationNode.FlowSpecification = new FlowSpecificationNodeFlowSpecificationViewModel();
                flowSpecificationNode.FlowSpecification.Init(elementViewModel.EntityId, null);
                flowSpecificationNode.FlowSpecification.IsQueryOnly = true;
                flowSpecificationNode.X = position.X;
                flowSpecificationNode.Y = position.Y;

                return flowSpecificationNode;
            }
            else if (elementViewModel is SignalViewModel && SignalNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "SignalNode"))
            {
                var signalNode = diagramViewModel.CreateItemInSignalNodes(true);
                signalNode.Signal = new SignalNodeSignalViewModel();
                signalNode.Signal.Init(elementViewModel.EntityId, null);
                signalNode.Signal.IsQueryOnly = true;
                signalNode.X = position.X;
                signalNode.Y = position.Y;
                return signalNode;
            }

            // Also reached when the type matches but CanBeAddedToDiagram refuses, which sends
            // ProcessSelection to BuildNodeByExtension.
            return null;
        }

        /// <summary>
        /// Accepts lanes and regions of a block diagram in addition to whatever the base accepts,
        /// which makes LeftButtonDown answer UnhandledSafe for clicks on them.
        /// </summary>
        protected override bool IsValidAddElementsContextViewModel(ViewModel viewModel)
        {
            return base.IsValidAddElementsContextViewModel(viewModel)
                   || viewModel is BlockDiagramLaneViewModel || viewModel is BlockDiagramRegionViewModel;
        }
    }
}
