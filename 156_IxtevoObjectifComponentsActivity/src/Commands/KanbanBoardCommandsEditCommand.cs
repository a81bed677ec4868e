/*
 * Edits a kanban board in a KanbanBoardDialogModel dialog. Before the dialog opens, SetupDialog
 * walks up the parent view models of the context. If the board lies below a Pattern, and that
 * Pattern lies below a view model owned by a Project, the dialog gets a filter that limits
 * selectable elements to that pattern hierarchy, and the pattern is preloaded. The command itself
 * needs only Read access, so the dialog is made read-only when HasWriteAccessKind is false. The
 * context view model becomes the dialog's parent.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class KanbanBoardCommandsEditCommand : GenericUpdateViewWithDialogCmd
    <KanbanBoardDialogModel> 
    {

        protected override bool GetExecuteAsync(ViewModel contextViewModel, 
            KanbanBoardDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, 
            object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The filter and the preload are set only when IsInPattern returns true. Otherwise the
        /// dialog keeps its own defaults for both.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, 
            KanbanBoardDialogModel dialogModel)
        {
            EntityId patternId;
            EntityId patternTopContainerId;
            if (IsInPattern(contextViewModel, out patternId, out patternTopContainerId))
            {
                Filter isInPatternFilter = BuildFilterForPatternHierarchy(patternId, 
                    patternTopContainerId);
                dialogModel.IsInPatternFilter = isInPatternFilter;
                dialogModel.EntityIdToPreload = patternId;
            }
            // Write access is checked on the dialog model, not on the command. A user with Read
            // access only still sees the dialog, but cannot edit it.
            if (!dialogModel.HasWriteAccessKind)
                dialogModel.IsReadOnly = true;

            dialogModel.SetParentViewModel(contextViewModel);
        }

        /// <summary>
        /// Two upward walks over ParentViewModel share one cursor. The first stops at the nearest
        /// view model whose EntityId is a Pattern. The second starts at that same view model and
        /// stops at the first one whose OwnerEntityId is a Project, then returns that view model's
        /// EntityId. Example: board → package P2 → pattern X → package P1 owned by a project. The
        /// first walk stops at X. The second checks X, then P1, and returns true with top = P1.
        /// With no Pattern on the way, the first walk ends at null, the second is skipped, and the
        /// result is false.
        /// </summary>
        private static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, 
            out EntityId topMostPackageEntityId)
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

            // Starting from the pattern view model, not its parent, means the pattern itself can
            // be the top package if a Project owns it. EntityId and OwnerEntityId must be non-null
            // on every view model visited.
            while (viewModel != null)
            {
                if (viewModel.OwnerEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
                {
                    topMostPackageEntityId = viewModel.EntityId;
                    return true;
                }

                viewModel = viewModel.ParentViewModel;
            }

            // If a pattern was found but no project owner was found, patternEntityId is still set
            // while the method returns false. SetupDialog ignores the out values in that case.
            return false;
        }

        /// <summary>
        /// Builds a filter over IElement in all collections ("*"). Its conditions are chained in
        /// call order, and each later condition is joined to the previous one by its
        /// CombinationOperatorToPreviousCondition. The chain reads: IPackage AND stereotype
        /// "Activity" in hierarchy AND under topMostPackageEntityId, OR Activity AND under
        /// patternEntityId, OR Pattern AND element in pattern hierarchy. How AND and OR bind is
        /// decided by CombinedCondition, so reordering the AddSubCondition calls changes the
        /// meaning.
        /// </summary>
        private static Filter BuildFilterForPatternHierarchy(EntityId patternEntityId, 
            EntityId topMostPackageEntityId)
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            var condition = new CombinedCondition(); // {TypeParameter.EntityId}
            // The first sub-condition sets no combination operator, because it has no previous
            // condition to join.
            condition.AddSubCondition(new PredicateCondition // (TypeParameter)
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            condition.AddSubCondition(new PredicateCondition // + {HasElementHierarchy({ElementStereotype}).Stereotype}
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Activity",
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            // .Id is read from both entity ids, so both must be non-null. IsInPattern guarantees
            // this whenever it returns true.
            condition.AddSubCondition(new PredicateCondition // + {InPackageHierarchy({PackageId})}
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = topMostPackageEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            condition.AddSubCondition(new PredicateCondition // + {TypeParameter.EntityId} must be an activity
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            condition.AddSubCondition(new PredicateCondition // + {InPatternHierarchy({PatternId})}
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = patternEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            condition.AddSubCondition(new PredicateCondition // + {TypeParameter.EntityId} must be a pattern
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            condition.AddSubCondition(new PredicateCondition // + {IsElementInPatternHierarchy({PatternId})}
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = patternEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            filter.Condition = condition;


            return filter;
        }
    }
}
