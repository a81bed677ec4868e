/*
 * Creates a user story board from a pattern view through a dialog. When the context view model
 * sits below a Pattern, InitDialog finds that pattern and the topmost package above it. It then
 * builds a filter that limits selection to that pattern hierarchy and stores the filter and the
 * pattern id on the dialog model. The context-activity selection command reads them back there as
 * IsInPatternFilter and EntityIdToPreload. Outside a pattern, the base dialog initialisation is
 * used unchanged.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(200)]
    public class PatternViewExtensionCreateUserStoryBoardCommand : CreateViewWithDialogCmd<ViewModel, UserStoryBoardDialogModel, UserStoryBoardViewModel>
    {
        public PatternViewExtensionCreateUserStoryBoardCommand()
            : base("AdditionalChildren")
        {

        }

        /// <summary>
        /// Both this override and Execute defer entirely to the base behaviour.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, UserStoryBoardDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override UserStoryBoardDialogModel InitDialog(ViewModel contextViewModel)
        {
            // Both ids are needed; if no pattern or no Project-owned ancestor is found, the
            // pattern-specific setup is skipped.
            if (IsInPattern(contextViewModel, out var patternEntityId, out var topmostPackageEntityId))
            {
                var isInPatternFilter = BuildFilterForPatternHierarchy(patternEntityId, topmostPackageEntityId);

                var dialogModel = ViewModelService.InitViewModel<UserStoryBoardDialogModel>(contextViewModel, 0, new[] { isInPatternFilter }, null);
                // use purpose specific properties
                dialogModel.IsInPatternFilter = isInPatternFilter;
                // Stored so the selection browser can preload and expand the pattern when the
                // activity is chosen.
                dialogModel.EntityIdToPreload = patternEntityId;
                return dialogModel;
            }

            return base.InitDialog(contextViewModel);
        }

        /// <summary>
        /// Walks the ParentViewModel chain twice. The first loop stops on the nearest view model
        /// whose entity is a Pattern. The second loop continues from that same view model, so the
        /// pattern itself is checked too, and takes the first one whose owner is a Project as the
        /// topmost package. Example: Activity view → Pattern P → Package A (owner Package B) →
        /// Package B (owner Project) yields P and Package B. With no pattern in the chain,
        /// viewModel ends up null, the second loop does not run and false is returned.
        /// </summary>
        private static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId)
        {
            patternEntityId = null;
            topMostPackageEntityId = null;
            while (viewModel != null)
            {
                if (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    // found the pattern
                    patternEntityId = viewModel.EntityId;
                    break;
                }
                viewModel = viewModel.ParentViewModel;
            }
            while (viewModel != null)
            {
                if (viewModel.OwnerEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
                {
                    // found the topmost package
                    topMostPackageEntityId = viewModel.EntityId;
                    return true;
                }
                viewModel = viewModel.ParentViewModel;
            }
            return false;
        }

        private static Filter BuildFilterForPatternHierarchy(EntityId patternEntityId, EntityId topMostPackageEntityId)
        {
            // the complete selectable element must be in the pattern and a package should contain an activity end in following child hierarchy
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };
            // Seven predicates, each joined to its predecessor by its
            // CombinationOperatorToPreviousCondition in the order AND, AND, OR, AND, OR, AND. How
            // these groups bind is left to CombinedCondition, so reordering the calls changes the
            // condition.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Activity",
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = topMostPackageEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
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
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            condition.AddSubCondition(new PredicateCondition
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
