/*
 * Lets the user pick existing model elements in a dialog and places them as nodes on a package
 * diagram. A left click records the insert point in unzoomed coordinates. QueryDialog runs a
 * browser query limited by a type filter and by excluding the diagram itself. A confirmed dialog
 * goes to ProcessSelection, which builds package nodes itself and other elements through
 * BuildNodeByExtension, then hands all new nodes to the diagram service in one insert operation.
 * InsertPosition is shared state: LeftButtonDown or Init must set it before ProcessSelection runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    [AddHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel")]
    public class PackageDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
    {
        private string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        private string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        private string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        private string OperationId => "QueryBrowserForSelectElements";

        /// <summary>
        /// Insert point in unzoomed diagram units. LeftButtonDown or Init sets it, and
        /// ProcessSelection reads it and moves it.
        /// </summary>
        private SemanticPoint InsertPosition { get; set; }

        private List<ViewModel> GetViewModelsToRefresh(PackageDiagramWindowModel contextViewModel) => new List<ViewModel>()
        {
            contextViewModel
        };

        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as LeftButtonDownEventParams;

            // Clicks on anything but a package diagram deactivate this handler. It returns
            // UnhandledSafe when the view model is still a valid add-elements context, and plain
            // Unhandled otherwise.
            if (!(eventParams.ViewModel is PackageDiagramWindowModel contextViewModel))
            {
                IsActive = false;
                return IsValidAddElementsContextViewModel(eventParams.ViewModel) ? HandlerResponse.UnhandledSafe : HandlerResponse.Unhandled;
            }

            // The stored point object is changed in place below, so the SemanticPoint held by the
            // event parameters receives the converted values too.
            InsertPosition = eventParams.SemanticPoint;
            // Dividing by zoom undoes view scaling before rounding: a click at (300, 151) with
            // Zoom 1.5 gives (200, 101).
            InsertPosition.X = Math.Round(InsertPosition.X / contextViewModel.Zoom);
            InsertPosition.Y = Math.Round(InsertPosition.Y / contextViewModel.Zoom);

            var dialogModel = (SelectElementsDialogModel)QueryDialog(contextViewModel);

            // The selection is processed only when ShowDialog returns true, and then
            // asynchronously; a cancelled dialog still returns Handled.
            if (ViewModelService.ViewService.ShowDialog(dialogModel, eventParams.ContainerWindow))
            {
                ProcessSelection(contextViewModel, dialogModel, true);
            };

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Sets the insert point when the add-elements flow is driven from outside a mouse click,
        /// ahead of QueryDialog and ProcessSelection.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
        {
            InsertPosition = insertPosition;
        }

        /// <summary>
        /// Collects the node builders registered for this diagram and turns their visible entity
        /// types into a type filter. It adds a filter that excludes the diagram's own entity, then
        /// runs the browser query with both filters and the delay flag set to false.
        /// </summary>
        public ViewModel QueryDialog(DiagramViewModel contextViewModel)
        {
            var contextViewModelTyped = (PackageDiagramWindowModel)contextViewModel;
            var triggerDelayShow = false;
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModelTyped);
            var nodeBuilders = DiagramElementService.GetDiagramElementNodeBuilders(contextViewModelTyped).ToList();
            var typeFilter = BuildTypeFilter(nodeBuilders);
            var entityIdFilter = BuildEntityIdFilter(contextViewModelTyped);

            // The context diagram is passed both as the operation context and as the query target,
            // and the result is cast to SelectElementsDialogModel.
            var queryViewModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModelTyped,                                                              // spezielle OP
                contextViewModelTyped,                                                              // query target
                new Filter[] { typeFilter, entityIdFilter },                                        // Filter
                viewModelsToRefresh,                                                                // presentation
                triggerDelayShow);                                                                  // trigger View Schicht -> Dialogfenster anzeige

            // The dialog accepts system packages plus eleven further view model types given by
            // full name. TryBuildNode handles only the packages, so the others depend on
            // BuildNodeByExtension.
            queryViewModel.AddValidViewModelType(typeof(SystemPackageViewModel));
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
            queryViewModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");

            return queryViewModel;
        }


        public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc)
        {
            var diagramViewModel = (PackageDiagramWindowModel)contextViewModel;
            var queriedViewModel = (SelectElementsDialogModel)dialogModel;
            var newViewModels = new List<ViewModel>();
            try
            {
                #region Create Nodes

                // nextNodePosition is the same object as InsertPosition, so the offsets below also
                // move InsertPosition. Node coordinates are copied as numbers, so nodes already
                // built keep theirs.
                var nextNodePosition = InsertPosition;
                foreach (var item in queriedViewModel.SelectedElements)
                {
                    // When TryBuildNode returns null for a non-package element,
                    // BuildNodeByExtension gets the element and the current coordinates.
                    var graphNodeViewModel = TryBuildNode(diagramViewModel, item, nextNodePosition)
                        ?? BuildNodeByExtension(diagramViewModel, item, nextNodePosition.X, nextNodePosition.Y);

                    if (graphNodeViewModel != null)
                    {
                        newViewModels.Add(graphNodeViewModel);
                        // Only successful nodes advance the position, so from (200, 100) three
                        // nodes land at (200, 100), (250, 150) and (300, 200).
                        nextNodePosition.X = nextNodePosition.X + 50;
                        nextNodePosition.Y = nextNodePosition.Y + 50;
                    }
                    else
                    {
                        // An element no builder can handle is reported with its type name through
                        // the error provider and skipped, and the loop continues.
                        var errorMessage = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType", item.GetType().FullName);
                        Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(new GeneralError(errorMessage, ""));
                    }
                }

                #endregion

                if (newViewModels.Count > 0)
                {
                    // Views are updated first; the diagram service then gets the new node list
                    // twice, together with the async flag.
                    ViewModelService.ViewService.UpdateAllViews();
                    ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagramViewModel, newViewModels, newViewModels, executeAsnyc);
                }
            }
            catch
            {
                // On any failure, the nodes built so far go to RemoveTemporaryViewModels before
                // the original exception is rethrown.
                RemoveTemporaryViewModels(diagramViewModel, newViewModels);
                throw;
            }
        }

        #region Helper

        /// <summary>
        /// Builds a filter over all IElement collections. Its conditions are ORed: the element is a
        /// package, or it is of a type some node builder shows, or some element in its hierarchy
        /// carries the InternalBlockDiagram or ActivityDiagram stereotype.
        /// </summary>
        private Filter BuildTypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
        {
            var resultFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            var combinedCondition = new CombinedCondition();

            var diagramElementsTypeIds = new List<string>();
            // With no builders, only the package and stereotype conditions remain; a type name
            // listed by several builders gives repeated conditions.
            if (nodeBuilders.Count() > 0)
            {
                foreach (var nodeBuilder in nodeBuilders)
                {
                    diagramElementsTypeIds.AddRange(nodeBuilder.VisibleSemanticEntityTypeNames);
                }
            }

            // immer möglich: package
            combinedCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            // The package condition is added first without an operator, and each later condition,
            // the stereotype one included, is joined with OR.
            foreach (var item in diagramElementsTypeIds)
            {
                // weitere mögliche Sichten
                var conditionType = new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = item,
                    CombinationOperatorToPreviousCondition = Operator.OR
                };
                combinedCondition.AddSubCondition(conditionType);
            }

            var conditionStereotype = new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = "InternalBlockDiagram,ActivityDiagram",
                CombinationOperatorToPreviousCondition = Operator.OR
            };
            combinedCondition.AddSubCondition(conditionStereotype);

            resultFilter.Condition = combinedCondition;
            return resultFilter;
        }

        /// <summary>
        /// The negated ElementHasIdIn test on the diagram's own id keeps the diagram from offering
        /// itself in the dialog.
        /// </summary>
        private Filter BuildEntityIdFilter(PackageDiagramWindowModel diagramViewModel)
        {
            var result = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition()
                {
                    PredicateType = "ElementHasIdIn",
                    Param = diagramViewModel.EntityId.Id,
                    Negate = true
                }
            };
            return result;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a node only for SystemPackageViewModel elements, and only when
        /// CanBeAddedToDiagram allows a PackageNode here. Otherwise it returns null and
        /// ProcessSelection falls back to BuildNodeByExtension.
        /// </summary>
        private GraphNodeViewModel TryBuildNode(
            PackageDiagramWindowModel diagramViewModel,
            ViewModel elementViewModel,
            SemanticPoint position)
        {
            if (elementViewModel is SystemPackageViewModel &&
                PackageNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "PackageNode"))
            {
                // The node is created in PackageNodes and refers to the selected package's entity
                // through a query-only package view model, built the same way as in the drag-drop
                // handler.
                var newNodeViewModel = diagramViewModel.CreateItemInPackageNodes();
                newNodeViewModel.Package = new PackageNodePackageViewModel();
                newNodeViewModel.Package.Init(elementViewModel.EntityId, null);
                newNodeViewModel.Package.IsQueryOnly = true;
                newNodeViewModel.X = position.X;
                newNodeViewModel.Y = position.Y;

                return newNodeViewModel;
            }

            return null;
        }

        #endregion

    }
}
