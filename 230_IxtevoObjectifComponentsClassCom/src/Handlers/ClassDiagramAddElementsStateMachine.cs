/*
 * Handles a left click on a class diagram by letting the user pick model elements in a selection
 * dialog and then placing a node for each picked element on the diagram. LeftButtonDown stores the
 * click position in diagram coordinates. QueryDialog then asks the browser service for a filtered
 * selection dialog, and ProcessSelection turns each selection into a node and inserts the nodes
 * through the diagram service. ProcessSelection places nodes starting from whichever position
 * LeftButtonDown or Init last stored. Class elements get a class node built here; other elements
 * are passed to BuildNodeByExtension.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers
{
    /// <summary>
    /// This class handles the process of adding elements to class diagrams.
    /// </summary>
    [AddHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel")]
    public class ClassDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
    {
        /// <summary>
        /// Position, in unzoomed diagram coordinates, at which the first selected element is
        /// placed; ProcessSelection reads it.
        /// </summary>
        private SemanticPoint InsertPosition { get; set; }
        /// <summary>
        /// Service and operation identifiers passed to ViewModelService.ExecuteOperation to build
        /// the selection dialog.
        /// </summary>
        private string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private string OperationId => "QueryBrowserForSelectElements";
        
        /// <summary>
        /// The diagram itself is the only view model handed to the browser operation for
        /// refreshing.
        /// </summary>
        private List<ViewModel> GetViewModelsToRefresh(ClassDiagramWindowModel contextViewModel)
        {
            return new List<ViewModel>(){contextViewModel};
        }

        /// <summary>
        /// Sets up a dialog for selecting the Class element that is to be added.
        /// </summary>
        /// <param name="semanticEventParams">This object bundles the event parameters.</param>
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Expects LeftButtonDownEventParams; its view model, point and container window are
            // all used below.
            LeftButtonDownEventParams specificSemanticEventParams = semanticEventParams as LeftButtonDownEventParams;

            // A click on anything other than a class diagram deactivates the state machine and
            // reports the event as unhandled.
            if (!(specificSemanticEventParams.ViewModel is ClassDiagramWindowModel contextViewModel))
            {
                IsActive = false;
                return HandlerResponse.Unhandled;
            }

            InsertPosition = specificSemanticEventParams.SemanticPoint;
            // The clicked point is divided by the zoom and rounded to give unzoomed coordinates. A
            // click at X 300 with Zoom 1.5 yields 200, and a click at 301 yields 201 after 200.67
            // is rounded. Zoom is expected to be non-zero.
            InsertPosition.X = System.Math.Round(InsertPosition.X / contextViewModel.Zoom);
            InsertPosition.Y = System.Math.Round(InsertPosition.Y / contextViewModel.Zoom);

            SelectElementsDialogModel dialogModel = (SelectElementsDialogModel)QueryDialog(contextViewModel);
            // Nodes are added only when ShowDialog returns true, and the selection is then
            // inserted asynchronously.
            if (ViewModelService.ViewService.ShowDialog(dialogModel, specificSemanticEventParams.ContainerWindow))
            {
                ProcessSelection(contextViewModel, dialogModel, true);
            }
            // Handled is returned whether or not the dialog was confirmed.
            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Builds a filter over the Packages collection of packages that keeps those whose
        /// hierarchy contains an element with one of the listed stereotypes.
        /// </summary>
        private Filter BuildStereotypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
        {
            Filter filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages"
            };

            // Class is always included, and each node builder adds its own stereotype names.
            // Builders reporting Block and Part give the parameter "Class,Block,Part", and
            // duplicates are not removed.
            List<string> semanticStereotypeNames = new List<string> {"Class"};
            if (nodeBuilders.Count() > 0)
            {
                foreach (IDiagramElementNodeBuilder nodeBuilder in nodeBuilders) 
                {
                    semanticStereotypeNames.AddRange(nodeBuilder.SemanticStereotypeNames);
                }
            }
            
            filter.Condition = new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = string.Join(",", semanticStereotypeNames)
            };
            
            return filter;
        }
        
        /// <summary>
        /// Builds a filter over all element collections. It keeps packages, classes, the entity
        /// types that node builders can show, and elements whose hierarchy has an internal block
        /// diagram or activity diagram stereotype.
        /// </summary>
        private Filter BuildTypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
        {
            Filter filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            CombinedCondition condition = new CombinedCondition();
            
            List<string> semanticEntityTypeNames = new List<string> {"Ixtevo.Objectif.Components.EntityComponent.Entities.IClass"};
            if (nodeBuilders.Count() > 0)
            {
                foreach (IDiagramElementNodeBuilder nodeBuilder in nodeBuilders)
                {
                    semanticEntityTypeNames.AddRange(nodeBuilder.VisibleSemanticEntityTypeNames);
                }
            }

            // The first sub-condition has no predecessor, so no combination operator is set on it;
            // every later one is joined with OR.
            condition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            
            // Adds one IsOfType test per entity type name, starting with IClass and followed by
            // the builders' names in order.
            foreach (string semanticEntityTypeName in semanticEntityTypeNames)
            {
                condition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = semanticEntityTypeName,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            }
            
            condition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                    Param = "InternalBlockDiagram,ActivityDiagram",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            
            filter.Condition = condition;
            
            return filter;
        }
        
        /// <summary>
        /// Negating ElementHasIdIn with the diagram's own id keeps the diagram from being offered
        /// for selection into itself.
        /// </summary>
        private Filter BuildEntityIdFilter(ClassDiagramWindowModel diagramViewModel)
        {
            Filter entityIdFilter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
            entityIdFilter.Condition = new PredicateCondition()
            {
                PredicateType = "ElementHasIdIn",
                Param = diagramViewModel.EntityId.Id,
                Negate = true
            };
            return entityIdFilter;
        }

        /// <summary>
        /// Returns a class node only for a SystemClassViewModel selection that the diagram accepts
        /// as a ClassNode. Otherwise it returns null, which lets ProcessSelection fall back to
        /// BuildNodeByExtension.
        /// </summary>
        private GraphNodeViewModel TryBuildNode(ClassDiagramWindowModel diagramViewModel, ViewModel elementViewModel, SemanticPoint position)
        {
            if (elementViewModel is SystemClassViewModel && ClassDiagramClassNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "ClassNode"))
            {
                // The new node's Class is a fresh ClassNodeClassViewModel, initialised from the
                // selected element's entity id and marked query-only; the node is then placed at
                // the given position.
                ClassDiagramClassNodeViewModel classNodeViewModel = diagramViewModel.CreateItemInClassNodes(true);
                classNodeViewModel.Class = new ClassNodeClassViewModel();
                classNodeViewModel.Class.Init(elementViewModel.EntityId, null);
                classNodeViewModel.Class.IsQueryOnly = true;
                classNodeViewModel.X = position.X;
                classNodeViewModel.Y = position.Y;
                return classNodeViewModel;
            }

            return null;
        }

        /// <summary>
        /// Service and operation that ProcessSelection uses to insert the built nodes into the
        /// diagram.
        /// </summary>
        private string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
        private string InsertOperationId => "InsertIntermediaryNodesAndEdges";
        
        /// <summary>
        /// This method initializes the state machine with the given insert position.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
        {
            // Only the position is kept, replacing any position stored by an earlier click.
            InsertPosition = insertPosition;
        }
        
        /// <summary>
        /// Prepares the dialog for element selection.
        /// </summary>
        /// <param name="contextViewModel">Context view model instance</param>
        public ViewModel QueryDialog(DiagramViewModel contextViewModel)
        {
            // Callers must pass a ClassDiagramWindowModel, because the cast throws otherwise.
            ClassDiagramWindowModel diagramViewModel = (ClassDiagramWindowModel)contextViewModel;

            // Materialised once with ToList because both filter builders enumerate the builders,
            // including their Count() calls.
            List<IDiagramElementNodeBuilder> nodeBuilders = DiagramElementService.GetDiagramElementNodeBuilders(diagramViewModel).ToList();
            
            Filter stereotypeFilter = BuildStereotypeFilter(nodeBuilders);
            Filter typeFilter = BuildTypeFilter(nodeBuilders);
            Filter entityIdFilter = BuildEntityIdFilter(diagramViewModel);
            
            // The operation runs synchronously because its result is cast and configured
            // immediately after the call.
            bool executeAsync = false;

            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(diagramViewModel);

            // The type, stereotype and entity-id filters are passed together to the browser
            // operation. Its result must be a SelectElementsDialogModel for the cast to succeed.
            SelectElementsDialogModel dialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId, 
                OperationId, 
                diagramViewModel, 
                diagramViewModel,
                new[]{typeFilter, stereotypeFilter, entityIdFilter},
                viewModelsToRefresh, 
                executeAsync);
            
            // Tells the dialog which view model types count as valid: system classes by type, and
            // requirements and several diagram kinds by full type name.
            dialogModel.AddValidViewModelType(typeof(SystemClassViewModel));
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");

            return dialogModel;
        }

        /// <summary>
        /// This method processes the user input of the selection dialog. A node is added to the diagram for every 
        /// selected element.
        /// </summary>
        /// <param name="contextViewModel">Context view model instance</param>
        /// <param name="dialogModel">Dialog model instance</param>
        /// <param name="executeAsnyc">Boolean indicating if the diagram insert operation shall be executed asynchronously</param>
        public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc)
        {
            // Both casts assume the class diagram and the selection dialog built by QueryDialog.
            ClassDiagramWindowModel diagramViewModel = (ClassDiagramWindowModel)contextViewModel;
            SelectElementsDialogModel selectDialogModel = (SelectElementsDialogModel)dialogModel;
            
            // Declared outside the try block so that the catch can remove the nodes built before a
            // failure.
            List<ViewModel> nodes = new List<ViewModel>();
            try
            {
                SemanticPoint currentInsertPosition = InsertPosition;
                
                foreach (ViewModel element in selectDialogModel.SelectedElements)
                {
                    // The class-node builder is tried first, and any element it returns null for
                    // goes to BuildNodeByExtension at the current position.
                    GraphNodeViewModel newNode = TryBuildNode(diagramViewModel, element, currentInsertPosition) ?? BuildNodeByExtension(diagramViewModel, element, currentInsertPosition.X, currentInsertPosition.Y);
                    if (newNode != null)
                    {
                        nodes.Add(newNode);
                        // Each placed node shifts the next by 50 in both directions, so starting
                        // at (100, 200), three selections land at (100, 200), (150, 250) and (200,
                        // 300). Elements that get no node do not advance the position.
                        currentInsertPosition.X += 50;
                        currentInsertPosition.Y += 50;
                    }
                    else
                    {
                        // An element that no builder can handle is reported to ErrorProvider with
                        // its full type name and skipped; the remaining selections are still
                        // processed.
                        string message = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType", element.GetType().FullName);
                        ErrorProvider.Instance.AddError(new GeneralError(message, ""));
                    }
                }

                // When no node was built, neither the view update nor the insert operation runs.
                if (nodes.Count > 0)
                {
                    //Update views to recalculate font width which is dependent on the zoom value.
                    //Otherwise, the inserted node may have a wrong size until the next update of the views. 
                    ViewModelService.ViewService.UpdateAllViews();
                    ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagramViewModel, nodes, nodes, executeAsnyc);
                }
            }
            catch 
            {
                // On any exception, the nodes built so far are removed as temporary view models
                // and the exception is rethrown unchanged.
                RemoveTemporaryViewModels(diagramViewModel, nodes);
                throw;
            }
        }
    }
}
