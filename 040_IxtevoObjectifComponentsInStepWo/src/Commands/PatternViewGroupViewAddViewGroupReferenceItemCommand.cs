using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    /// <summary>
    /// Adds references to an existing view group, so the command needs update rights on it rather
    /// than create rights.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1300)]
    public class PatternViewGroupViewAddViewGroupReferenceItemCommand : ViewModelCommand<PatternViewGroupViewModel>
    {
        /// <summary>
        /// Key under which the browser stores which entity to preload, kept separate from other
        /// selection dialogs.
        /// </summary>
        private const string SETTING_KEY = "ViewGroupDialogAddViewGroupReferenceItemSettingKey";

        /// <summary>
        /// The valid stereotypes for the element selection browser. A simple string is used instead of constants to avoid
        /// project dependencies to implementation-specific stereotypes.
        /// </summary>
        private static readonly List<string> validStereotypes = new List<string>
        {
            "UserStoryBoard",
            "ElementKanbanBoard",
            "KanbanBoard",
            "EarnedValueChartInstance",
            "EarnedValueAnalysis",
            "OrganizationResourceChartInstance",
            "StateMachine",
            "DashBoard",
            "CustomizedViewType",
            "HierarchicalQuery",
            "QueryInstance",
            "OrganizationRoadMapChartInstance",
            "OrganizationPerformanceChartInstance",
            "ProjectResourceWorkloadChartInstance",
            "FileProduct",
            /* Diagrams */
            "Document",
            "ClassDiagram",
            "RequirementsDiagram",
            "SystemContextDiagram",
            "GoalDiagram",
            "PackageDiagram",
            "UseCaseDiagram",
            "BlockDiagram",
            "ActivityDiagram",
            "CumulativeFlowDiagram",
        };

        /// <summary>
        /// Not used by the code shown here; renaming it changes nothing in this command.
        /// </summary>
        private const string ReplicationModelServiceId = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
        private const string NewViewGroupReferenceItemOperationId = "CheckNewReferencesForViewGroup";

        /// <summary>
        /// Gets the model service identifier of the command.
        /// </summary>
        /// <value>
        /// The model service identifier.
        /// </value>
        private static string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// Gets the operation identifier of the command.
        /// </summary>
        /// <value>
        /// The operation identifier.
        /// </value>
        private static string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        /// <summary>
        /// Gets the OrganizationBrowser operation identifier of the command.
        /// </summary>
        /// <value>
        /// The OrganizationBrowser operation identifier.
        /// </value>
        private static string OrganizationOperationId
        {
            get { return "QueryOrganizationBrowserForSelectElements"; }
        }

        /// <summary>
        /// Returns an empty sequence on a missing context or after adding, but null when nothing
        /// was selected, so callers must check for null.
        /// </summary>
        private IEnumerable<ViewModel> ProcessSelection(PatternViewGroupViewModel contextViewModel,
                                        ViewModel dialogModel)
        {
            if (contextViewModel == null)
            {
                return Enumerable.Empty<ViewModel>();
            }

            IList<ViewModel> selectedItems = GetSelectedViewModels(dialogModel);
            // An empty selection skips the service call entirely, so no empty add request is ever
            // sent.
            if (selectedItems.Count < 1)
            {
                return null;
            }

            // service that adds the selected items
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService", "AddViewGroupReferences", contextViewModel, selectedItems, selectedItems, false);

            return Enumerable.Empty<ViewModel>();
        }

        public override void Execute(PatternViewGroupViewModel contextViewModel, object contextView)
        {
            // Create a new model and initialize selection dialog. This also selects the queried dialog data
            ViewModel dialogModel = InitDialog(contextViewModel);
            // A null dialog means no browser could be built, so there is nothing to show or
            // dispose.
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    // Add selected elements
                    ProcessSelection(contextViewModel, dialogModel);
                }
                else
                {
                    // Cancelling adds nothing, but the dialog still goes through the finally block
                    // below.
                    OnCancelDialog(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // Runs on confirm, cancel or exception, so the dialog instance is always removed
                // from the factory.
                OnDisposeDialog(dialogModel);
            }
        }

        /// <summary>
        /// Initializes a selection dialog for this command.
        /// </summary>
        /// <param name="contextViewModel"> The context view model.</param>
        /// <returns> The select DialogModel.</returns>
        public ViewModel InitDialog(PatternViewGroupViewModel contextViewModel)
        {
            // Picks the project browser or the organization browser from the context kind. A new,
            // unsaved group has no EntityId yet, so its owner's context is used instead.
            string operationIdToUse = contextViewModel.EntityId == null
                      ? (contextViewModel.OwnerEntityId.ContextKind == ContextKind.Project ? OperationId : OrganizationOperationId)
                      : (contextViewModel.EntityId.ContextKind == ContextKind.Project ? OperationId : OrganizationOperationId);

            var arguments = new List<ViewModel>();

            EntityId topMostPackageEntityId;
            // The filters are computed before the preload info is built, because GetFilters also
            // yields the id that the browser preloads and later expands. Despite the out name,
            // this id is the pattern, not the top package.
            var filterSequence = GetFilters(contextViewModel, out topMostPackageEntityId);
            var filters = filterSequence == null ? null : filterSequence.ToList();
            arguments.Add(new QueryBrowserInfoModel
            {
                PreLoadedEntityId = topMostPackageEntityId,
                EntityToPreloadSettingKey = SETTING_KEY,
                LoadPreloadedEntityChildren = true
            });

            // init new dialog model and query for data
            arguments.FirstOrDefault().InitNew();

            // The first list carries the preload info, the second the filters (null outside a
            // pattern), the third is empty.
            var dialogModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                operationIdToUse,
                contextViewModel,
                arguments,
                filters,
                new List<ViewModel>(),
                false);

            // Must run after the query, because only the dialog returned by it can receive the
            // allowed view model types.
            AddValidViewModelTypes(dialogModel);

            // Expand the current tree if possible, should not query data
            if (topMostPackageEntityId != null)
            {
                // Expands the preloaded node only after the dialog exists, using data already
                // loaded, so no second query is made.
                ExpandSelectElementBrowserWithChildren(dialogModel, topMostPackageEntityId);
            }

            return dialogModel;
        }

        internal static IEnumerable<Filter> GetFilters(ViewModel contextViewModel, out EntityId patternEntityId)
        {
            EntityId topMostPackageEntityId;
            // Outside a pattern no filter is built and null is returned, so the browser shows
            // everything for the context.
            if (IsInPattern(contextViewModel, out patternEntityId, out topMostPackageEntityId))
            {
                var filter = new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = BuildFilterCondition(patternEntityId, topMostPackageEntityId)
                };

                return new List<Filter>
                {
                    filter
                };
            }

            // Callers must accept null here; InitDialog passes it on as no filter.
            return null;
        }


        /// <summary>
        /// The conditions are a flat list, each joined to the one before it by its own operator, so
        /// adding them in a different order changes the meaning. The shape is: (is Pattern AND in
        /// pattern hierarchy), then for each type (OR type AND under top package AND stereotype
        /// match), then for each type (OR type AND under pattern).
        /// </summary>
        internal static ConditionBase BuildFilterCondition(EntityId patternEntityId, EntityId topMostPackageEntityId)
        {
            var topCondition = new CombinedCondition();

            // Tree nodes that have to pass the filter so the browser can show the path down to
            // selectable elements.
            var additionalTypes = new List<string>
            {
                "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", // tree nodes (packages), not element references, must always be added
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity", // tree node, not element reference, for diagrams, must always be added
                "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", // tree node, not element reference, for displaying all content in file set, must always be added
            };

            topCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern" });
            // Throws if patternEntityId is null, but GetFilters only calls this after IsInPattern
            // found a pattern.
            topCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsElementInPatternHierarchy", Param = patternEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND });

            foreach (var viewModelType in
                NavigationBarTypes.GetValidNavigationBarTypes().Concat(additionalTypes))
            {
                topCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = viewModelType, CombinationOperatorToPreviousCondition = Operator.OR });
                // Throws if topMostPackageEntityId is null, so callers must pass a value resolved
                // by IsInPattern.
                topCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = topMostPackageEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND });
                // All stereotypes are passed as a single comma separated parameter, so a
                // stereotype name must not contain a comma.
                topCondition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = string.Join(",", validStereotypes), CombinationOperatorToPreviousCondition = Operator.AND });
            }

            // Elements with certain stereotypes don't have their contents in the pattern hierarchy,
            // thus they cannot be added using the pattern hierarchy only, but has to be added from packages below them.
            foreach (var stereotypedType in NavigationBarTypes.GetValidNavigationBarTypes().Concat(validStereotypes))
            {
                topCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = stereotypedType, CombinationOperatorToPreviousCondition = Operator.OR });
                topCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = patternEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND });
            }

            return topCondition;
        }

        /// <summary>
        /// First walks up the parents to the nearest Pattern view model, then continues upward from
        /// that pattern to the first view model owned by a Project or Organization. Returns true
        /// only when both are found.
        /// </summary>
        internal static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId)
        {
            patternEntityId = null;
            topMostPackageEntityId = null;

            while (viewModel != null)
            {
                // A view model on the way up with a null EntityId is skipped.
                if (viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    patternEntityId = viewModel.EntityId;
                    break;
                }

                viewModel = viewModel.ParentViewModel;
            }

            while (viewModel != null)
            {
                var typeName = viewModel.OwnerEntityId.EntityTypeId;
                if (typeName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project" || typeName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
                {
                    // or organization
                    topMostPackageEntityId = viewModel.EntityId;
                    return true;
                }

                viewModel = viewModel.ParentViewModel;
            }

            return false;
        }

        /// <summary>
        /// Expands the DialogModel tree below the expandedItemId ConfigurationView and selects it.
        /// </summary>
        /// <param name="selectElementsDialogModel">
        /// The selectElementsDialogModel whose items are to be expanded. The dialog model must already have been filled with items by query.
        /// </param>
        /// <param name="expandedItemId">
        /// The EntityId of the item which children should be expanded and selected.
        /// </param>
        public static void ExpandSelectElementBrowserWithChildren(
            ViewModel selectElementsDialogModel,
            EntityId expandedItemId)
        {
            // A missing dialog or id is ignored rather than treated as an error.
            if (selectElementsDialogModel == null || expandedItemId == null)
            {
                return;
            }

            // make sure we start from scratch
            foreach (var child in selectElementsDialogModel.GetSelectedChildren(true))
            {
                child.IsSelected = false;
            }

            ViewModel foundViewModel;
            if (selectElementsDialogModel.TryGetChildViewModel(expandedItemId, out foundViewModel, true))
            {
                foundViewModel.IsSelected = true;
            }

            // expand
            if (foundViewModel != null && !IsValidDialogModel(foundViewModel))
            {
                var prop = foundViewModel.GetType().GetProperty("IsExpanded");
                if (prop != null)
                {
                    prop.SetValue(foundViewModel, true, null);
                }

                // expand all child packages directly too
                foreach (var child in
                    foundViewModel.GetAllChildren().Where(child => child != null))
                {
                    // Dialog models are child view models that are left collapsed; only the other
                    // children get expanded.
                    if (child is SelectElementsDialogModel)
                    {
                        // all child models, except the package models (for content) are also child viewmodels they are not expanded.
                        continue;
                    }

                    prop = child.GetType().GetProperty("IsExpanded");
                    if (prop != null)
                    {
                        prop.SetValue(child, true, null);
                    }
                }
            }

            // Expands each ancestor up to the dialog model so the selected node becomes visible.
            // The walk stops at the first parent without IsExpanded. A null parent would throw
            // here before the loop condition is checked again.
            while (foundViewModel != null && !IsValidDialogModel(foundViewModel))
            {
                foundViewModel = foundViewModel.ParentViewModel;
                var expandProp = foundViewModel.GetType().GetProperty("IsExpanded");
                if (expandProp == null)
                {
                    break;
                }

                expandProp.SetValue(foundViewModel, true, null);
            }
        }
    

        private void OnCancelDialog(PatternViewGroupViewModel contextViewModel, ViewModel dialogModel)
        {

        }

        /// <summary>
        /// Removes the dialog from the factory so that its instance and handlers are not kept after
        /// the dialog closes.
        /// </summary>
        private void OnDisposeDialog(ViewModel dialogModel)
        {
            // always remove
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        /// <summary>
        /// Gets the selected viewmodels from the select elements dialog.
        /// </summary>
        /// <param name="dialogModel">The dialog model.</param>
        /// <returns>The selected view models.</returns>
        private IList<ViewModel> GetSelectedViewModels(ViewModel dialogModel)
        {
            var elementsBrowserDialogModel = dialogModel as SelectElementsDialogModel;
            if (elementsBrowserDialogModel != null)
            {
                return elementsBrowserDialogModel.SelectedElements.ToList();
            }

            var organizationDialogModel = dialogModel as SelectOrganizationElementsDialogModel;
            if (organizationDialogModel != null)
            {
                return organizationDialogModel.SelectedElements.ToList();
            }

            // Any other dialog type gives an empty list, which ProcessSelection treats as no
            // selection.
            return new List<ViewModel>();
        }

        /// <summary>
        /// Checks for valid dialog models.
        /// </summary>
        /// <param name="dialogModel">The dialog model.</param>
        /// <returns>True if valid dialog model, false otherwise.</returns>
        private static bool IsValidDialogModel(ViewModel dialogModel)
        {
            return (dialogModel is SelectElementsDialogModel) ||
                   (dialogModel is SelectOrganizationElementsDialogModel);
        }

        /// <summary>
        /// Adds the supported viewmodel types to the dialog model.
        /// </summary>
        /// <param name="dialogModel">The dialog model.</param>
        private static void AddValidViewModelTypes(ViewModel dialogModel)
        {
            var elementBrowserModel = dialogModel as SelectElementsDialogModel;
            if (elementBrowserModel != null)
            {
                foreach (var viewModelType in NavigationBarTypes.GetValidNavigationBarViewModelTypes())
                {
                    elementBrowserModel.AddValidViewModelTypeFullName(viewModelType);
                }

                return;
            }

            var organizationBrowserModel = dialogModel as SelectOrganizationElementsDialogModel;
            if (organizationBrowserModel != null)
            {
                foreach (var viewModelType in NavigationBarTypes.GetValidNavigationBarViewModelTypes())
                {
                    organizationBrowserModel.AddValidViewModelTypeFullName(viewModelType);
                }
            }
        }
    }
}
