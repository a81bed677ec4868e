/*
 * Package command that opens a dialog for creating an element kanban board. InitDialog walks up
 * the context view model's parents to find a Pattern and, above it, the view model whose owner is
 * a Project. When both are found, it builds a filter limited to that pattern's hierarchy and seeds
 * the dialog model with the filter and the pattern id to preload; otherwise it falls back to the
 * base dialog setup. CanExecute adds create-access and workspace-menu permission checks to the
 * base rule. GetExecuteAsync and Execute only delegate to the base class.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Creates element kanban board
    /// </summary>
    [CommandPositionAttribute(300)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    public class PackageCommandsCreateElementKanbanBoardCommand : GenericCreateViewWithDialogCmd<ElementKanbanBoardDialogModel>, IGenericConfigurableCommand
    {
        ///<inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ElementKanbanBoardDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc/>
        public override ElementKanbanBoardDialogModel InitDialog(ViewModel contextViewModel)
        {
            // On true both out ids are set and BuildFilterForPatternHierarchy can read their Id
            // values; on false only the base dialog is used, so the ids are not read.
            var isInPattern = IsInPattern(contextViewModel, out var patternEntityId, out var topMostPackageEntityId);
            if (isInPattern)
            {
                var filterForPatternHierarchy = BuildFilterForPatternHierarchy(patternEntityId, topMostPackageEntityId);
                // The dialog model is initialised against DevianceContextEntityId with the pattern
                // filter as its only filter; the same filter is also kept on IsInPatternFilter.
                var elementKanbanBoardDialogModel = ViewModelService.InitViewModel<ElementKanbanBoardDialogModel>(DevianceContextEntityId, 0, new[] { filterForPatternHierarchy });                
                elementKanbanBoardDialogModel.IsInPatternFilter = filterForPatternHierarchy;
                elementKanbanBoardDialogModel.EntityIdToPreload = patternEntityId;
                return elementKanbanBoardDialogModel;
            }

            // Reached when there is no Pattern ancestor, or no Project-owned view model at or
            // above it.
            return base.InitDialog(contextViewModel);
        }
        
        /// <summary>
        /// Two-phase walk up ParentViewModel. Example: Activity -&gt; Pattern -&gt; Package owned
        /// by a Project. Phase one stops at Pattern and keeps its id. Phase two checks Pattern's
        /// owner, which is not a Project, moves to Package, whose owner is, and returns true with
        /// Package's id. With no Pattern, the first loop ends with viewModel null, the second loop
        /// is skipped and the method returns false.
        /// </summary>
        private static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId)
        {
            // Out parameters must be assigned on every path. topMostPackageEntityId stays null on
            // false, but patternEntityId may already be set when a pattern exists without a
            // Project-owned ancestor.
            patternEntityId = null;
            topMostPackageEntityId = null;

            while (viewModel != null)
            {
                if (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    patternEntityId = viewModel.EntityId;
                    break;
                }

                viewModel = viewModel.ParentViewModel;
            }

            // Resumes from the pattern view model itself, not its parent, so the pattern can be
            // the match when its own owner is a Project.
            while (viewModel != null)
            {
                // Tests the owner's type, not the view model's own entity type; the matching view
                // model's EntityId becomes the top-most package.
                if (viewModel.OwnerEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
                {
                    topMostPackageEntityId = viewModel.EntityId;
                    return true;
                }

                viewModel = viewModel.ParentViewModel;
            }

            return false;
        }

        /// <summary>
        /// Filters IElement items across all collections ("*"). Each predicate carries the operator
        /// that joins it to the one before it; the first predicate has none.
        /// </summary>
        private static Filter BuildFilterForPatternHierarchy(EntityId patternEntityId, EntityId topMostPackageEntityId)
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            var condition = new CombinedCondition();
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                });
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Activity",
                    CombinationOperatorToPreviousCondition = Operator.AND
                });
            // Ties the Activity-stereotyped packages to the top-most package found under the
            // Project.
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsInChildHierarchyOf",
                    Param = topMostPackageEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND
                });
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            // Pattern-scoped checks use the pattern's own id, taken from the first phase of
            // IsInPattern.
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsInChildHierarchyOf",
                    Param = patternEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND
                });
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsElementInPatternHierarchy",
                    Param = patternEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND
                });

            filter.Condition = condition;
            return filter;
        }

        /// <inheritdoc/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Short-circuits left to right, so the null check runs before EntityId is
            // dereferenced. The workspace-menu check is specific to the ElementKanbanBoard type,
            // including its sub-stereotypes.
            return base.CanExecute(contextViewModel) &&
                       contextViewModel != null &&
                       contextViewModel.EntityId.HasCreateAccessKind() &&
                       CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard");
        }
    }
}
