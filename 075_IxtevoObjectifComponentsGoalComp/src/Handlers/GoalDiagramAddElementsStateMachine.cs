/*
 * Lets a user place existing goals, stakeholders and other model elements onto a goal diagram. A
 * left click on a GoalDiagramWindowModel stores the click point in diagram coordinates and opens a
 * selection dialog. QueryDialog builds that dialog from a browser query restricted by three
 * filters, two of them widened by the diagram's node builders. On confirmation, ProcessSelection
 * turns each chosen element into a node, shifting each one after the first, and then runs the
 * diagram service's insert operation on the new nodes. InsertPosition is the state shared between
 * the calls: LeftButtonDown or Init must set it before ProcessSelection reads it.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers {
    [AddHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel")]
    public class GoalDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine {
        /// <summary>
        /// Service and operation that QueryDialog calls to obtain the SelectElementsDialogModel.
        /// </summary>
        string ModelServiceId {
            get {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        string OperationId {
            get {
                return "QueryBrowserForSelectElements";
            }
        }

        //DiagramService
        string DiagramServiceId {
            get {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
            }
        }
        /// <summary>
        /// Operation that ProcessSelection runs on the built nodes, through DiagramServiceId.
        /// </summary>
        string InsertOperationId {
            get {
                return "InsertIntermediaryNodesAndEdges";
            }
        }

        /// <summary>
        /// After the browser query, only the diagram window model itself is listed for refresh.
        /// </summary>
        List<ViewModel> GetViewModelsToRefresh(GoalDiagramWindowModel contextViewModel) {
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Diagram-coordinate point for the first added node, written by LeftButtonDown or Init and
        /// read by ProcessSelection.
        /// </summary>
        SemanticPoint InsertPosition { get; set; }

        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams) {
            BaseAddElementsStateMachine.LeftButtonDownEventParams eventParams = semanticEventParams as BaseAddElementsStateMachine.LeftButtonDownEventParams;
            // Other view models are not handled here: the state machine deactivates itself and
            // reports Unhandled.
            if(!(eventParams.ViewModel is GoalDiagramWindowModel)) {
                this.IsActive = false;
                return HandlerResponse.Unhandled;
            }
            GoalDiagramWindowModel model = (GoalDiagramWindowModel)eventParams.ViewModel;
            InsertPosition = eventParams.SemanticPoint;
            // Converts the click point from zoomed view coordinates to diagram coordinates and
            // rounds to whole units. For example, a click at X 300 with Zoom 1.5 gives 200.
            InsertPosition.X = System.Math.Round(InsertPosition.X / model.Zoom);
            InsertPosition.Y = System.Math.Round(InsertPosition.Y / model.Zoom);
            SelectElementsDialogModel selectElementsModel = (SelectElementsDialogModel)QueryDialog(model);
            // Nodes are built only when the dialog is confirmed. A cancelled dialog adds nothing,
            // but the click still counts as Handled.
            if(ViewModelService.ViewService.ShowDialog(selectElementsModel, eventParams.ContainerWindow, null)) {
                ProcessSelection(model, selectElementsModel, true);
            }
            return HandlerResponse.Handled;
        }

        #region Interface Implementation
        /// <summary>
        /// Interface entry point for callers that bypass the mouse handler. Only the insert
        /// position is kept, and the diagram argument is ignored.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition) {
            this.InsertPosition = insertPosition;
        }

        public ViewModel QueryDialog(DiagramViewModel contextViewModel) {
            GoalDiagramWindowModel goalDiagramViewModel = (GoalDiagramWindowModel)contextViewModel;
            // The query runs synchronously, so its result can be cast and configured right away.
            bool async = false;
            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(goalDiagramViewModel);

            // Each node builder registered for this diagram adds its own stereotypes and entity
            // types to the filters below.
            List<IDiagramElementNodeBuilder> builders = DiagramElementService.GetDiagramElementNodeBuilders(goalDiagramViewModel).ToList();
            Filter stereotypeFilter = BuildStereotypeFilter(builders);
            Filter typeFilter = BuildTypeFilter(builders);
            Filter entityIdFilter = BuildEntityIdFilter(goalDiagramViewModel);

            SelectElementsDialogModel model = (SelectElementsDialogModel)
              ViewModelService.ExecuteOperation(ModelServiceId, OperationId, goalDiagramViewModel,
                goalDiagramViewModel, new[] { typeFilter, stereotypeFilter, entityIdFilter }, viewModelsToRefresh, async, null);

            // Goal and stakeholder types are registered by type. The others are registered by
            // full-name string, so this class needs no type references for them.
            model.AddValidViewModelType(typeof(GoalViewModel));
            model.AddValidViewModelType(typeof(StakeholderViewModel));
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
            model.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");
            return model;
        }

        public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc) {
            GoalDiagramWindowModel goalDiagramViewModel = (GoalDiagramWindowModel)contextViewModel;
            SelectElementsDialogModel model = (SelectElementsDialogModel)dialogModel;

            // Collects every node built so far, so that the catch block can remove them if a later
            // step throws.
            List<ViewModel> addedElements = new List<ViewModel>();
            try {
                SemanticPoint position = InsertPosition;
                foreach(ViewModel elementViewModel in model.SelectedElements) {
                    // Goals and stakeholders are built locally. Any other element falls back to
                    // the inherited extension builder, and null from both means no node.
                    GraphNodeViewModel node = TryBuildNode(goalDiagramViewModel, elementViewModel, position)
                    ?? BuildNodeByExtension(goalDiagramViewModel, elementViewModel, position.X, position.Y);
                    if(node != null) {
                        addedElements.Add(node);

                        //Add an offset to the next node
                        position.X = position.X + 50;
                        position.Y = position.Y + 50;
                    } else {
                      // An element with no node is reported as an error, and the loop goes on with
                      // the rest of the selection.
                      string message = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType", elementViewModel.GetType().FullName);
                      ErrorProvider.Instance.AddError(new GeneralError(message, ""));
                    }
                }
                // Views are updated before the insert operation runs, and only when at least one
                // node exists. The node list is passed twice as operation arguments.
                if(addedElements.Count > 0) {
                    ViewModelService.ViewService.UpdateAllViews();
                    ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, goalDiagramViewModel, addedElements, addedElements, executeAsnyc, null);
                }
            } catch {
                // On any exception, the temporary nodes created so far are removed and the
                // exception is rethrown unchanged.
                RemoveTemporaryViewModels(goalDiagramViewModel, addedElements);
                throw;
            }
        }

        /// <summary>
        /// Package filter: a package matches when an element in its hierarchy carries one of the
        /// stereotypes. The stereotype names are sent comma-joined, for example "Goal,Stakeholder"
        /// followed by each builder's names.
        /// </summary>
        private Filter BuildStereotypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders) {
            Filter filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
            filter.CollectionName = "Packages";
            var stereotypeNames = new List<string>() { "Goal", "Stakeholder" };
            if(nodeBuilders.Count() > 0) {
                foreach(var nodeBuilder in nodeBuilders) {
                    stereotypeNames.AddRange(nodeBuilder.SemanticStereotypeNames);
                }
            }
            filter.Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = string.Join(",", stereotypeNames) };
            return filter;
        }

        /// <summary>
        /// Element filter that ORs together an IsOfType test for IPackage, one IsOfType test per
        /// goal, stakeholder or builder-supplied type name, and a final hierarchy stereotype test.
        /// The IPackage test comes first and sets no combination operator, since nothing precedes
        /// it.
        /// </summary>
        private Filter BuildTypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders) {
            Filter filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";
            CombinedCondition combinedCondition = new CombinedCondition();
            var semanticEntityTypeNames = new List<string>() { typeof(Goal).FullName, typeof(Stakeholder).FullName };
            if(nodeBuilders.Count() > 0) {
                foreach(var nodeBuilder in nodeBuilders) {
                    semanticEntityTypeNames.AddRange(nodeBuilder.VisibleSemanticEntityTypeNames);
                }
            }
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = typeof(IPackage).FullName });
            foreach(var semanticEntityTypeName in semanticEntityTypeNames) {
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = semanticEntityTypeName,
                    CombinationOperatorToPreviousCondition = Operator.OR,
                });
            }
            // Also admits elements whose hierarchy holds an internal block or activity diagram
            // stereotype, matching diagram view model types registered on the dialog.
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = "InternalBlockDiagram,ActivityDiagram",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            filter.Condition = combinedCondition;
            return filter;
        }

        /// <summary>
        /// A negated ElementHasIdIn on the diagram's own entity id keeps the diagram being edited
        /// out of the selectable elements.
        /// </summary>
        private Filter BuildEntityIdFilter(GoalDiagramWindowModel diagramViewModel) {
            Filter entityFilter = new Filter { ContextType = typeof(IElement).FullName, CollectionName = "*" };
            //Exclude current diagram
            entityFilter.Condition = new PredicateCondition { PredicateType = "ElementHasIdIn", Param = diagramViewModel.EntityId.Id, Negate = true };
            return entityFilter;
        }

        /// <summary>
        /// Builds a goal or stakeholder node at the given position. Returns null when the element
        /// is neither, or when CanBeAddedToDiagram refuses it, so the caller can try the extension
        /// builders instead.
        /// </summary>
        private GraphNodeViewModel TryBuildNode(GoalDiagramWindowModel diagramViewModel,
          ViewModel elementViewModel, SemanticPoint position) {
            if(elementViewModel is GoalViewModel && GoalNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "GoalNode")) {
                // The semantic part is bound to the selected element's entity id and set to query
                // only. The node is placed at the current offset position.
                GoalNodeViewModel result = diagramViewModel.CreateItemInGoalNodes(true);
                result.Goal = new GoalNodeSemanticViewModel();
                result.Goal.Init(elementViewModel.EntityId, null);
                result.Goal.IsQueryOnly = true;
                result.X = position.X;
                result.Y = position.Y;
                return result;
            }
            // Same steps as the goal case, but for stakeholders, using the StakeholderNode kind
            // and the stakeholder node collection.
            if(elementViewModel is StakeholderViewModel && StakeholderNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "StakeholderNode")) {
                StakeholderNodeViewModel result = diagramViewModel.CreateItemInStakeholderNodes(true);
                result.Stakeholder = new StakeholderNodeSemanticViewModel();
                result.Stakeholder.Init(elementViewModel.EntityId, null);
                result.Stakeholder.IsQueryOnly = true;
                result.X = position.X;
                result.Y = position.Y;
                return result;
            }
            return null;
        }
        #endregion
    }
}
