/*
 * Lets a user add existing model elements to a system context diagram by clicking on it. A left
 * click records the click point, corrected for zoom, builds a multi-select dialog through
 * QueryDialog and, when the dialog is confirmed, hands the selection to ProcessSelection.
 * QueryDialog limits what the dialog offers with three filters and a list of accepted view model
 * types. ProcessSelection turns each chosen element into a node, offsetting positions as it goes,
 * then runs the diagram service's InsertIntermediaryNodesAndEdges operation. Init, QueryDialog and
 * ProcessSelection are public, so other callers can run the same steps without a click, with
 * InsertPosition as the shared starting point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    /// <summary>
    /// Handles clicks on a system context diagram: it opens a filtered selection dialog and
    /// places the chosen model elements as nodes at the clicked point.
    /// </summary>
    [AddHandlerDiagramContext( SystemContextDiagramWindowModel.ThisFullName)]
    public class SystemContextDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
    {
        /// <summary>
        /// Service and operation identifiers for ViewModelService.ExecuteOperation. The first pair
        /// produces the element selection dialog; the second inserts the built nodes.
        /// </summary>
        private string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private string OperationId => "QueryBrowserForSelectElements";
        private string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        private string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        /// <summary>
        /// The only view model refreshed after the selection query is the diagram itself.
        /// </summary>
        List<ViewModel> GetViewModelsToRefresh(SystemContextDiagramWindowModel contextViewModel) => new() { contextViewModel };

        /// <summary>
        /// Starting point for the first inserted node. It is set by LeftButtonDown or Init and read
        /// by ProcessSelection.
        /// </summary>
        private SemanticPoint InsertPosition { get; set; }

        [SemanticEventHandlerAttribute(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            LeftButtonDownEventParams leftButtonDownEventParams = semanticEventParams as LeftButtonDownEventParams;

            // A click on anything other than a system context diagram deactivates this handler and
            // passes the event on as unhandled.
            if (leftButtonDownEventParams.ViewModel is not SystemContextDiagramWindowModel)
            {
                IsActive = false;
                return HandlerResponse.Unhandled;
            }

            SystemContextDiagramWindowModel diagramViewModel = (SystemContextDiagramWindowModel)leftButtonDownEventParams.ViewModel;
            // The click point is divided by the zoom and rounded to get diagram coordinates. A
            // click at 300 with Zoom 1.5 lands at 200, and a click at 301 gives 200.67, which
            // rounds to 201.
            InsertPosition = leftButtonDownEventParams.SemanticPoint;
            // Zoom correction
            InsertPosition.X = Math.Round(InsertPosition.X / diagramViewModel.Zoom);
            InsertPosition.Y = Math.Round(InsertPosition.Y / diagramViewModel.Zoom);

            SelectElementsDialogModel selectElementsDialog = (SelectElementsDialogModel)QueryDialog(diagramViewModel);

            // The selection is processed only when the dialog returns true, and insertion is then
            // requested asynchronously. The click counts as handled even when the dialog is
            // cancelled.
            if (ViewModelService.ViewService.ShowDialog(selectElementsDialog, leftButtonDownEventParams.ContainerWindow, null))
            {
                ProcessSelection(diagramViewModel, selectElementsDialog, true);
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Sets the starting position for a later ProcessSelection call; the diagram argument is
        /// not read.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
        {
            InsertPosition = insertPosition;
        }

        public ViewModel QueryDialog(DiagramViewModel contextViewModel)
        {
            var diagramViewModel = (SystemContextDiagramWindowModel) contextViewModel;
            bool isSingleSelect = false;
            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(diagramViewModel);
            // Node builders registered for this diagram add their stereotype names and visible
            // entity type names to the filters, so element kinds handled by other components also
            // pass the filters.
            List<IDiagramElementNodeBuilder> nodeBuilders = DiagramElementService.GetDiagramElementNodeBuilders(diagramViewModel).ToList();
            var filterByStereotype = BuildStereotypeFilter(nodeBuilders);
            var filterByType = BuildTypeFilter(nodeBuilders);
            var filterByEntityId = BuildEntityIdFilter(diagramViewModel);

            // The browser service operation receives the diagram as context and as the view to
            // refresh, the filters in the order type, stereotype, entity id, and false for single
            // selection. The result is cast to a selection dialog.
            var dialog = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(
                                                                    ModelServiceId, OperationId, diagramViewModel,
                                                                    diagramViewModel, new[] { filterByType, filterByStereotype, filterByEntityId },
                                                                    viewModelsToRefresh, isSingleSelect);
            // Besides the filters, the dialog is told which view model types it accepts. The three
            // system context kinds are given by type and the actor and diagram kinds by full type
            // name.
            dialog.AddValidViewModelType(typeof(SystemContextElementViewModel));
            dialog.AddValidViewModelType(typeof(PlannedSystemViewModel));
            dialog.AddValidViewModelType(typeof(SystemContextRuleViewModel));
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.ActorViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
            dialog.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");
            return dialog;
        }

        /// <summary>
        /// Builds one node per selected element, trying the system context node kinds first and
        /// then BuildNodeByExtension. An element that yields no node gets a localised error and is
        /// skipped, so one unsupported element does not stop the rest.
        /// </summary>
        public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc)
        {
            SystemContextDiagramWindowModel diagramViewModel = (SystemContextDiagramWindowModel) contextViewModel;
            SelectElementsDialogModel selectElementsDialog = (SelectElementsDialogModel) dialogModel;
            List<ViewModel> selectedElements = new();

            try
            {
                SemanticPoint currentInsertPosition = InsertPosition;

                foreach (ViewModel elementViewModel in selectElementsDialog.SelectedElements)
                {
                    // The same position is passed to both builders, so the fallback uses the
                    // coordinates the first attempt would have used.
                    GraphNodeViewModel newNode = TryBuildNode(diagramViewModel, elementViewModel, currentInsertPosition) 
                                                 ?? BuildNodeByExtension(diagramViewModel, elementViewModel, currentInsertPosition.X, currentInsertPosition.Y);

                    if (newNode != null)
                    {
                        selectedElements.Add(newNode);
                        // Each built node moves the next position 50 units right and 50 down.
                        // Starting at (200, 120), three built nodes land at (200, 120), (250, 170)
                        // and (300, 220). A skipped element does not advance the position.
                        currentInsertPosition.X +=50;
                        currentInsertPosition.Y +=50;
                    }
                    else
                    {
                        string message = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType", elementViewModel.GetType().FullName);
                        ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                    }
                }

                // Nothing is inserted when no node could be built. Otherwise all views are updated
                // before the insert operation runs, and the list of built nodes is passed as both
                // the nodes to insert and the view models to refresh.
                if (selectedElements.Count > 0)
                {
                    ViewModelService.ViewService.UpdateAllViews();

                    // executeAsync to not block diagram view
                    ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagramViewModel, selectedElements, selectedElements, executeAsnyc);
                }
            }
            catch
            {
                // If any step throws, the nodes built so far are passed with the diagram to
                // RemoveTemporaryViewModels, and the exception is rethrown unchanged.
                RemoveTemporaryViewModels(diagramViewModel, selectedElements);
                throw;
            }
        }

        /// <summary>
        /// Filter rooted at package collections that keeps elements whose hierarchy carries one of
        /// the listed stereotypes. With no node builders, the parameter is
        /// SystemContextElement,PlannedSystem,SystemContextRule; each builder appends its own
        /// names, and duplicates are kept.
        /// </summary>
        private Filter BuildStereotypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
        {
            // context type: get roots of all possible places where the selected elements may reside
            var stereotypeFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages"
            };

            // create filter for goal and diagram relevant element types

            List<string> stereotypeNames = new()
            {
                "SystemContextElement",
                "PlannedSystem",
                "SystemContextRule"
            };

            if (nodeBuilders.Count() > 0)
            {
                foreach (var builder in nodeBuilders)
                {
                    stereotypeNames.AddRange(builder.SemanticStereotypeNames);
                }
            }

            PredicateCondition stereotypeCondition = new()
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = string.Join(",", stereotypeNames)
            };

            stereotypeFilter.Condition = stereotypeCondition;
            return stereotypeFilter;
        }

        /// <summary>
        /// Filter over every element that keeps packages, the three goal wrapper types, each type a
        /// node builder reports as visible, and anything whose hierarchy carries the internal block
        /// diagram or activity diagram stereotype.
        /// </summary>
        private Filter BuildTypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
        {   // context type: get all elements in diagram
            var typeFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            // create filter for goal and diagram relevant element types

            List<string> typeNames = new()
                    {
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem",
                        "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"
                    };
            if (nodeBuilders.Count() > 0)
            {
                foreach (var builder in nodeBuilders)
                {
                    typeNames.AddRange(builder.VisibleSemanticEntityTypeNames);
                }
            }
            // combination of type-based condition and stereotypebased condition allows diverse scenarios
            var condition = new CombinedCondition();

            // also allow packages
            {
                // The package condition comes first and sets no combination operator. Every later
                // sub-condition joins with OR, so an element passes when it matches any one of
                // them.
                var packageTypeCondition = new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                };
                condition.AddSubCondition(packageTypeCondition);
            }

            // offer elements of the relevant types for addition
            foreach (string typeName in typeNames)
            {
                var typeCondition = new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = typeName,
                    CombinationOperatorToPreviousCondition = Operator.OR
                };
                condition.AddSubCondition(typeCondition);
            }
            // also offer elements within internal block diagrams and activity diagrams
            {
                var structureCondition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                    Param = string.Join(",", new List<string>{"InternalBlockDiagram", "ActivityDiagram"}),
                    CombinationOperatorToPreviousCondition = Operator.OR
                };
                condition.AddSubCondition(structureCondition);
            }

            typeFilter.Condition = condition;
            return typeFilter;
        }

        /// <summary>
        /// Filter over every element that negates ElementHasIdIn on the diagram's own id, which
        /// keeps the diagram from being offered for insertion into itself.
        /// </summary>
        private Filter BuildEntityIdFilter(SystemContextDiagramWindowModel diagramViewModel)
        {
            // context type: get all elements in model
            var entityIdFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            // exclude the diagram itself

            PredicateCondition condition = new()
            {
                PredicateType = "ElementHasIdIn",
                Param = diagramViewModel.EntityId.Id,
                Negate = true
            };

            entityIdFilter.Condition = condition;
            return entityIdFilter;
        }

        // Check whether the selected element is of a diagram-relevant type and build
        // the respective node in this case.
        private GraphNodeViewModel TryBuildNode(SystemContextDiagramWindowModel diagramViewModel, ViewModel elementViewModel, SemanticPoint position)
        {
            // special handling for goal element types
            // other diagrams meanwhile provide this logic themselves.

            if (elementViewModel is SystemContextElementViewModel && SystemContextElementNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "SystemContextElementNode"))
            {
                // Each branch needs both the matching element view model type and the diagram's
                // consent for that node kind. The node is created in the diagram's matching
                // collection and given a new query-only semantic view model initialised with the
                // selected element's id. It is placed at the given position.
                SystemContextElementNodeViewModel newNode = diagramViewModel.CreateItemInSystemContextElementNodes(true);
                newNode.SystemContextElement = new();
                newNode.SystemContextElement.Init(elementViewModel.EntityId);
                newNode.SystemContextElement.IsQueryOnly = true;
                newNode.X = position.X;
                newNode.Y = position.Y;
                return newNode;
            }

            if (elementViewModel is SystemContextRuleViewModel && SystemContextRuleNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "SystemContextRuleNode"))
            {
                // Same steps as above, for system context rules.
                SystemContextRuleNodeViewModel newNode = diagramViewModel.CreateItemInSystemContextRuleNodes(true);
                newNode.SystemContextRule = new();
                newNode.SystemContextRule.Init(elementViewModel.EntityId);
                newNode.SystemContextRule.IsQueryOnly = true;
                newNode.X = position.X;
                newNode.Y = position.Y;
                return newNode;
            }

            if (elementViewModel is PlannedSystemViewModel && PlannedSystemNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "PlannedSystemNode"))
            {
                // Same steps as above, for planned systems.
                PlannedSystemNodeViewModel newNode = diagramViewModel.CreateItemInPlannedSystemNodes(true);
                newNode.PlannedSystem = new();
                newNode.PlannedSystem.Init(elementViewModel.EntityId);
                newNode.PlannedSystem.IsQueryOnly = true;
                newNode.X = position.X;
                newNode.Y = position.Y;
                return newNode;
            }

            // Null makes ProcessSelection fall back to BuildNodeByExtension.
            return null;
        }
    }
}
