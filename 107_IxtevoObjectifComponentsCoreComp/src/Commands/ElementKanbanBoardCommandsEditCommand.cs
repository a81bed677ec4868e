/*
 * Write-access edit command for an ElementKanbanBoard that opens an ElementKanbanBoardDialogModel
 * through the generic update-with-dialog base. Before the dialog shows, SetupDialog walks the
 * parent chain of the context view model. If it finds a Pattern and the package under the Project,
 * it narrows the dialog with a filter built from both and preloads the pattern. It also makes the
 * dialog read-only without write access and links the dialog to its parent. Finally it rewrites a
 * numeric stereotype id into a type-and-name string taken from the workspace menu cache.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementKanbanBoardCommandsEditCommand : GenericUpdateViewWithDialogCmd<ElementKanbanBoardDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ElementKanbanBoardDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel,inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        protected override void SetupDialog(ViewModel contextViewModel, ElementKanbanBoardDialogModel dialogModel)
        {

            // The filter and preload id are set only when both a Pattern and a top-most package
            // are found. Otherwise IsInPatternFilter and EntityIdToPreload keep their previous
            // values.
            if (IsInPattern(contextViewModel, out var patternEntityId, out var topMostPackageEntityId))
            {
                var filter = BuildFilterForPatternHierarchy(patternEntityId, topMostPackageEntityId);
                dialogModel.IsInPatternFilter = filter;
                dialogModel.EntityIdToPreload = patternEntityId;
            }
            // Write access is read from the dialog model itself. A dialog without it still opens,
            // but cannot be changed.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
            dialogModel.SetParentViewModel(contextViewModel);

            // Only text that parses as a long is converted. A value already in the "type|name"
            // form fails TryParse and is left untouched.
            if (long.TryParse(dialogModel.ElementStereoTypeId, out var elementStereoTypeId))
            {
                // The parsed number is turned back into a string, so the cache sees a normalized
                // id. For example, "007" is looked up as "7".
                var elementStereoType =
                    ApplicationService.WorkspaceMenu.GetStereotypeByIdFromCache(elementStereoTypeId.ToString());
                if (elementStereoType != null)
                {
                    var elementStereoTypeObjType =
                        ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(elementStereoType.EntityId
                            .Id);
                    // Replaces the numeric id in the same property with the objectif type and the
                    // stereotype name joined by a pipe.
                    dialogModel.ElementStereoTypeId = $"{elementStereoTypeObjType}|{elementStereoType.TryGetName()}";
                }
                else
                {
                    // A numeric id that is not in the cache clears both the id and the name.
                    dialogModel.ElementStereoTypeId = string.Empty;
                    dialogModel.ElementStereoTypeName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns true only when both walks up ParentViewModel succeed. The first walk stops at
        /// the view model whose own entity is a Pattern. If it reaches the root, the second loop is
        /// skipped and both out values stay null. If a Pattern is found but no Project owner is,
        /// patternEntityId stays set while the method returns false.
        /// </summary>
        private static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId)
        {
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

            // Continues from the Pattern view model itself, not its parent. So a Pattern owned
            // directly by the Project becomes its own top-most package.
            while (viewModel != null)
            {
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
        /// Chains seven predicates into one combined condition, each joined to the one before it by
        /// its own AND or OR. The condition is applied to IElement with CollectionName "*".
        /// </summary>
        private static Filter BuildFilterForPatternHierarchy(EntityId patternEntityId,EntityId topMostPackageEntityId)
        {
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Activity",
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            // Limits the matching packages to the child hierarchy of the top-most package found by
            // IsInPattern.
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = topMostPackageEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            // The OR starts the next alternative, elements of type Activity, which the following
            // AND ties to the pattern's child hierarchy.
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = patternEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            // The last alternative is a Pattern, tied by AND to IsElementInPatternHierarchy on the
            // same pattern id.
            condition.AddSubCondition(new PredicateCondition {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param =  patternEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND
            });

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition,
            };
            return filter;
        }
    }
}
