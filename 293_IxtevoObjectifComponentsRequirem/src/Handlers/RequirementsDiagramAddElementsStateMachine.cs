/*
 * Lets the user pick existing model elements in a dialog and place them as nodes on a requirements
 * diagram. A left click on the diagram window stores the click point, divided by the zoom, in
 * InsertPosition. QueryDialog then builds three filters and asks the browser service operation for
 * a select-elements dialog. After the user confirms, ProcessSelection turns each chosen element
 * into a node, stops at the first one that would collide or leave the clicked lane, and passes the
 * collected nodes to the diagram service's insert operation. InsertPosition is the state shared by
 * these steps, so it must be set, by LeftButtonDown or Init, before QueryDialog or
 * ProcessSelection runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using System.Windows;
using System.Windows.Media.TextFormatting;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    [AddHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel")]
    public class RequirementsDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
    {
        /// <summary>
        /// Service and operation ids are plain strings handed to ViewModelService.ExecuteOperation,
        /// so a misspelled id is not caught at compile time.
        /// </summary>
        private string DiagramServiceId { get => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }

        /// <summary>
        /// Operation run by ProcessSelection on the diagram service to insert the built nodes.
        /// </summary>
        private string InsertOperationId { get => "InsertIntermediaryNodesAndEdges"; }

        private string ModelServiceId { get => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }

        /// <summary>
        /// Operation run by QueryDialog on the browser service; its result is cast to
        /// SelectElementsDialogModel.
        /// </summary>
        private string OperationId { get => "QueryBrowserForSelectElements"; }

        /// <summary>
        /// Only the diagram window model is listed for refresh after the browser query.
        /// </summary>
        private List<ViewModel> GetViewModelsToRefresh(RequirementsDiagramWindowModel contextViewModel)
        {
            return new List<ViewModel>()
            {
                contextViewModel,
            };
        }
        
        /// <summary>
        /// Diagram-space point where the first selected element is placed; the lane that contains
        /// this point is the lane every new node must stay inside.
        /// </summary>
        private SemanticPoint InsertPosition { get; set; }

        #region Semantic Handling 
 
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            LeftButtonDownEventParams leftButtonDownParams = semanticEventParams as LeftButtonDownEventParams;

            // A click that does not land on the window model itself deactivates this state
            // machine. Lanes and regions, accepted by the override at the end of the class, return
            // Handled; any other target returns Cancel.
            if (!(leftButtonDownParams.ViewModel is RequirementsDiagramWindowModel contextViewModel))
            {
                IsActive = false;
                
                if (IsValidAddElementsContextViewModel(leftButtonDownParams.ViewModel))
                {
                    return HandlerResponse.Handled;
                }

                return HandlerResponse.Cancel;
            }

            InsertPosition = leftButtonDownParams.SemanticPoint;
            
            // Converts the view coordinate to diagram coordinates. For example, X 300 at Zoom 1.5
            // becomes 200, and X 301 at Zoom 2 gives 150.5, which Math.Round's default to-even
            // rounding turns into 150. The point object from the event is changed in place.
            InsertPosition.X = Math.Round(InsertPosition.X / contextViewModel.Zoom);
            InsertPosition.Y = Math.Round(InsertPosition.Y / contextViewModel.Zoom);

            var selectElementsDialogModel = (SelectElementsDialogModel)QueryDialog(contextViewModel);

            // The selection is processed only when the dialog returns true; if the user cancels,
            // nothing is inserted.
            var showDialog = ViewModelService.ViewService.ShowDialog(selectElementsDialogModel, leftButtonDownParams.ContainerWindow);

            if (showDialog)
            {
                ProcessSelection(contextViewModel, selectElementsDialogModel, true);
            }

            // Capture is requested whether or not the dialog was confirmed.
            return HandlerResponse.HandledSetCapture;
        }
        #endregion

        /// <summary>
        /// Entry point through IDiagramAddElementsStateMachine. It only records the point, and,
        /// unlike LeftButtonDown, it applies no zoom division, so the point is used exactly as
        /// given.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
        {
            InsertPosition = insertPosition;
        }

        /// <summary>
        /// Finds the lane under InsertPosition, builds the stereotype, type and id filters from it
        /// and from the diagram's node builders, and decides which entity, if any, to preload. It
        /// runs the browser operation, then registers which element view model types the dialog
        /// accepts.
        /// </summary>
        public ViewModel QueryDialog(DiagramViewModel contextViewModel)
        {
            var diagramViewModel = (RequirementsDiagramWindowModel) contextViewModel;

            var targetLane = GetDiagramLaneAtInsertPosition(diagramViewModel);

            // packageId is null when the point lies in no lane or the lane has no package; in that
            // case the type filter adds no package restriction.
            var packageId = targetLane?.PackageId != null
                                ? targetLane.PackageId
                                : null;

            // The diagram's node builders widen both filters with their own stereotypes and entity
            // types.
            var nodeBuilders =
                DiagramElementService.GetDiagramElementNodeBuilders(diagramViewModel)
                                     .ToList();

            var stereotypeFilter =
                BuildStereotypeFilter(nodeBuilders);

            var typeFilter =
                BuildTypeFilter(nodeBuilders,
                                packageId != null ? packageId.Id : null);
            
            var entityIdFilter =
                BuildEntityIdFilter(diagramViewModel);
            
            var isQueryFromRoot = false;
            var viewModelsToRefresh = GetViewModelsToRefresh(diagramViewModel);

            EntityId entityIdToLoadDirectly = null;
            // The lane's package is preloaded only when it has a list access kind. The diagram
            // owner is considered only when there is no lane package at all, so a lane package
            // without list access means nothing is preloaded.
            if (packageId != null
                && packageId.HasListAccessKind())
            {
                entityIdToLoadDirectly = packageId;
            }
            else if (packageId == null
                && diagramViewModel.OwnerEntityId != null
                && diagramViewModel.OwnerEntityId.HasListAccessKind())
            {
                entityIdToLoadDirectly = diagramViewModel.OwnerEntityId;
            }

            // Without a preload, the diagram itself is passed as the browser info model; otherwise
            // a new QueryBrowserInfoModel is initialized to load the entity and its children.
            ViewModel queryBrowserInfoModel = diagramViewModel;
            if (entityIdToLoadDirectly != null)
            {
                queryBrowserInfoModel = new QueryBrowserInfoModel()
                {
                    PreLoadedEntityId = entityIdToLoadDirectly,
                    LoadPreloadedEntityChildren = true
                };

                queryBrowserInfoModel.InitNew(null);
            }

            var selectElementsDialogModel =
                    ViewModelService.ExecuteOperation(ModelServiceId,
                                                      OperationId,
                                                      diagramViewModel,
                                                      queryBrowserInfoModel,
                                                      new Filter[] { typeFilter, stereotypeFilter, entityIdFilter },
                                                      viewModelsToRefresh, isQueryFromRoot) as SelectElementsDialogModel;

            // Expands the dialog's browser so the preloaded entity's children are visible.
            if (entityIdToLoadDirectly != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(selectElementsDialogModel,
                                                                      entityIdToLoadDirectly);
            }

            // The dialog accepts these two types by type and the rest by full-name string. A
            // renamed class in another component therefore goes unnoticed at compile time.
            selectElementsDialogModel.AddValidViewModelType(typeof(SystemRequirementViewModel));
            selectElementsDialogModel.AddValidViewModelType(typeof(RequirementReferenceViewModel));

            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
            selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");

            return selectElementsDialogModel;
        }

        /// <summary>
        /// Probes a 1×1 rectangle at InsertPosition and takes the first requirements lane among the
        /// nodes that contain it; the result is null outside any lane.
        /// </summary>
        private RequirementsDiagramLaneViewModel GetDiagramLaneAtInsertPosition(DiagramViewModel diagramViewModel)
        {
            var boundingRect = new Rectangle(InsertPosition.X, InsertPosition.Y, 1, 1);

            var currentLane = diagramViewModel.GetNodeContainingRegionOrLane(boundingRect)
                                              .OfType<RequirementsDiagramLaneViewModel>()
                                              .FirstOrDefault();

            return currentLane;
        }

        /// <summary>
        /// Builds a node for each selected element, starting at InsertPosition and moving 50 units
        /// down and right for each node built. It stops at the first collision, inserts whatever
        /// was collected through the diagram service, then refreshes the node context. If an
        /// exception is thrown, the collected temporary nodes are removed.
        /// </summary>
        public void ProcessSelection(DiagramViewModel contextViewModel,
                                     ViewModel dialogModel, 
                                     bool executeAsnyc)
        {
            var diagramViewModel = (RequirementsDiagramWindowModel) contextViewModel;
            var selectElementsDialogModel = (SelectElementsDialogModel) dialogModel;

            var selectedElements = selectElementsDialogModel.SelectedElements;
            // The target lane is taken from the unshifted insert point before the loop moves it.
            var targetLane = GetDiagramLaneAtInsertPosition(diagramViewModel);
            
            var nodeViewModelsToInsert = new List<ViewModel>();

            //determine the new pos. of the 'next' element to be added
            var currentPosition = InsertPosition;
            try
            {
                foreach (var viewModel in selectedElements)
                {
                    // Requirements and requirement references are built here; any other element
                    // type falls back to the base class's extension builders, which may return
                    // null.
                    var newElementViewModel = TryBuildNode(diagramViewModel, viewModel, currentPosition)
                                           ?? BuildNodeByExtension(diagramViewModel,
                                                                   viewModel,
                                                                   currentPosition.X,
                                                                   currentPosition.Y);

                    var overlappedLane = newElementViewModel != null
                                         ? diagramViewModel.GetNodeContainingRegionOrLane(newElementViewModel)
                                                           .OfType<RequirementsDiagramLaneViewModel>()
                                                           .FirstOrDefault()
                                         : null;

                    // A built node collides when it overlaps a region or lands in a different lane
                    // than the click, including lane versus no lane. For example, with a click in
                    // lane A, the third node sits 100 units down and right of the click; if that
                    // is past A's edge, overlappedLane differs and the loop stops.
                    var hasCollision = newElementViewModel != null
                                       && (!newElementViewModel.SatisfiesNodeOverlapConstraint(diagramViewModel.Regions.ToList())
                                           || overlappedLane != targetLane);
                    if (hasCollision)
                    {
                        var message = LocalizationService.BuildMessage("Diagram_CreateNewNode_Message_NoFreeSpace");
                        ErrorProvider.Instance.AddError(new GeneralError(message, ""));

                        // Only the colliding node is discarded. Nodes collected before it are
                        // still inserted after the break.
                        RemoveTemporaryViewModels(diagramViewModel, new List<ViewModel>() { newElementViewModel });
                        break;
                    }

                    // An element with no builder is reported and skipped; the position does not
                    // advance for it.
                    if (newElementViewModel != null)
                    {
                        nodeViewModelsToInsert.Add(newElementViewModel);
                        // SemanticPoint members are assigned through a property, so it is a
                        // reference type and currentPosition is the same object as InsertPosition;
                        // these offsets move InsertPosition too. Starting at (200,120), nodes land
                        // at (200,120), (250,170) and (300,220).
                        currentPosition.X = currentPosition.X + 50;
                        currentPosition.Y = currentPosition.Y + 50;
                    }
                    else
                    {
                        var unableToBuildNodeErrorMessage = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType", viewModel.GetType().FullName);
                        ErrorProvider.Instance.AddError(new GeneralError(unableToBuildNodeErrorMessage, ""));
                    }
                }

                if (nodeViewModelsToInsert.Count > 0)
                {
                    // Views are updated before the insert operation runs.
                    ViewModelService.ViewService.UpdateAllViews();

                    ViewModelService.ExecuteOperation(DiagramServiceId,
                                                      InsertOperationId,
                                                      diagramViewModel,
                                                      nodeViewModelsToInsert,
                                                      new List<ViewModel>() { diagramViewModel },
                                                      false);


                    var addedElementNodeReferences = new HashSet<NodeReferenceViewModel>();
                    var removedElementNodeReferences = new HashSet<NodeReferenceViewModel>();
                    var viewModelsToUpdate = diagramViewModel.RefreshNodeContext(
                                                                    addedElementNodeReferences,
                                                                    removedElementNodeReferences);

                    // Refresh the diagram context to ensure any inserted Element Nodes have correct ErrorKind
                    if (viewModelsToUpdate.Any())
                    {
                        ViewModelService.UpdateAndQueryViewModels(viewModelsToUpdate, viewModelsToUpdate);
                    }
                }
            }
            catch
            {
                // On any exception, every node built so far is removed from the diagram, and the
                // exception is rethrown with its original stack.
                RemoveTemporaryViewModels(diagramViewModel, nodeViewModelsToInsert);                
                throw;
            }
        }

        /// <summary>
        /// Matches packages whose hierarchy contains any element with one of the listed
        /// stereotypes. A builder contributing "Goal" gives the parameter
        /// "Requirement,RequirementReference,Goal". Duplicate names are not removed.
        /// </summary>
        private Filter BuildStereotypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
        {
            var filter = new Filter();

            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
            filter.CollectionName = "Packages";

            var stereotypeStrings = new List<string>()
            {
                "Requirement",
                "RequirementReference"
            };

                       
            if (nodeBuilders.Count() > 0)
            {
                foreach (var builder in nodeBuilders)
                {
                    stereotypeStrings.AddRange(builder.SemanticStereotypeNames);
                }
            }

            filter.Condition = new PredicateCondition() 
            { 
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = string.Join(",", stereotypeStrings)
            };

            return filter;
        }

        /// <summary>
        /// The condition ORs together: any package; a Requirement and a RequirementReference, each
        /// ANDed with "in the child hierarchy of contextPackageId" when a package is known; each
        /// extra builder type; and anything in a hierarchy stereotyped InternalBlockDiagram or
        /// ActivityDiagram. With package "P1", for example, only requirements under P1 match, while
        /// packages and builder types match anywhere.
        /// </summary>
        private Filter BuildTypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders, string contextPackageId)
        {
            var filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";

            var combinedCondition = new CombinedCondition();

            var entityTypes = new List<string>()
            {
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference",
            };

            // Builder types equal to one of the two requirement types are skipped, so an
            // unrestricted OR cannot override the package restriction applied to them below. The
            // same type from two builders is still added twice.
            var semanticEntityTypes = new List<string>();
            if (nodeBuilders.Count() > 0)
            {
                foreach (var builder in nodeBuilders)
                {
                    foreach (var entityTypeName in builder.VisibleSemanticEntityTypeNames)
                    {
                        if (!entityTypes.Contains(entityTypeName))
                        {
                            semanticEntityTypes.Add(entityTypeName);
                        }
                    }
                }
            }

            // Package
            combinedCondition.AddSubCondition(
                new PredicateCondition() { 
                    PredicateType = "IsOfType", 
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });

            // 'Special' Elements
            foreach (string entityType in entityTypes)
            {
                var subCondition = new CombinedCondition();
                // Each requirement type group is ORed with what comes before it, while inside the
                // group the package check is ANDed to the type check.
                subCondition.CombinationOperatorToPreviousCondition = Operator.OR;

                subCondition.AddSubCondition(
                    new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = entityType
                    });

                // With no known package (no lane, or a lane without a package), requirements from
                // anywhere match.
                if (!string.IsNullOrWhiteSpace(contextPackageId))
                {
                    subCondition.AddSubCondition(
                        new PredicateCondition()
                        {
                            PredicateType = "IsInChildHierarchyOf",
                            Param = contextPackageId,
                            CombinationOperatorToPreviousCondition = Operator.AND
                        });
                }

                combinedCondition.AddSubCondition(subCondition);
            }

            // 'Semantic' Elements
            foreach (string semanticType in semanticEntityTypes)
            {
                combinedCondition.AddSubCondition(
                    new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = semanticType,
                        CombinationOperatorToPreviousCondition = Operator.OR
                    });
            }

            // Appended last and ORed, so elements under these diagram stereotypes are listed
            // regardless of type or package.
            combinedCondition.AddSubCondition(
                new PredicateCondition()
                {
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                    Param = "InternalBlockDiagram,ActivityDiagram",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });

            filter.Condition = combinedCondition;

            return filter;
        }

        /// <summary>
        /// The negated id predicate removes the diagram's own element from the selectable list.
        /// </summary>
        private Filter BuildEntityIdFilter(RequirementsDiagramWindowModel diagramViewModel)
        {
            var filter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            filter.Condition = new PredicateCondition()
            {
                PredicateType = "ElementHasIdIn",
                Param = diagramViewModel.EntityId.Id,
                Negate = true
            };

            return filter;
        }

        /// <summary>
        /// System requirements become requirement nodes only if CanBeAddedToDiagram allows
        /// "RequirementNode"; requirement references always do. A reference's node points at the
        /// requirement it refers to (RequirementId), not at the reference itself. Any other type
        /// returns null, so the caller falls back to the extension builders.
        /// </summary>
        private GraphNodeViewModel TryBuildNode(RequirementsDiagramWindowModel diagramViewModel,
                                                ViewModel elementViewModel, 
                                                SemanticPoint position)
        {
            if (elementViewModel is SystemRequirementViewModel
                && RequirementNodeViewModel.CanBeAddedToDiagram(diagramViewModel,
                                                                "RequirementNode"))
            {
                // The node is created in the diagram's requirement node collection, which is why
                // ProcessSelection has to remove it through RemoveTemporaryViewModels on a
                // collision or failure.
                var newNodeViewModel = diagramViewModel.CreateItemInRequirementNodes(true);

                newNodeViewModel.Requirement = new RequirementNodeRequirementViewModel();
                newNodeViewModel.Requirement.Init(elementViewModel.EntityId, null);
                // The node's requirement is only queried, with no edit of the underlying
                // requirement.
                newNodeViewModel.Requirement.IsQueryOnly = true;

                newNodeViewModel.X = position.X;
                newNodeViewModel.Y = position.Y;

                return newNodeViewModel;
            }
            else if (elementViewModel is RequirementReferenceViewModel)
            {
                var newNodeViewModel = diagramViewModel.CreateItemInRequirementNodes(true);

                newNodeViewModel.Requirement = new RequirementNodeRequirementViewModel();
                newNodeViewModel.Requirement.Init(((RequirementReferenceViewModel)elementViewModel).RequirementId, null);
                newNodeViewModel.Requirement.IsQueryOnly = true;

                newNodeViewModel.X = position.X;
                newNodeViewModel.Y = position.Y;

                return newNodeViewModel;
            }

            return null;
        }

        /// <summary>
        /// Widens the valid click targets to lanes and regions, so LeftButtonDown answers Handled
        /// instead of Cancel for them, even though it only opens the dialog for the window model
        /// itself.
        /// </summary>
        protected override bool IsValidAddElementsContextViewModel(ViewModel viewModel)
        {
            return base.IsValidAddElementsContextViewModel(viewModel) 
                   || viewModel is RequirementsDiagramLaneViewModel 
                   || viewModel is RequirementsDiagramRegionViewModel;
        }
    }
}
