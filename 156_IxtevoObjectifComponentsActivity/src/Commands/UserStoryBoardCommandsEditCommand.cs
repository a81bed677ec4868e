/*
 * Opens the edit dialog of a user story board. When the board sits below a pattern, it first
 * limits what the dialog can browse. SetupDialog walks up the view model parents with IsInPattern
 * to find the pattern and the package directly owned by the project.
 * BuildFilterForPatternHierarchy turns those two ids into a browser filter. Users without write
 * access get the dialog read-only.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Front-End Command that updates the user story board.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UserStoryBoardCommandsEditCommand : GenericUpdateViewWithDialogCmd<UserStoryBoardDialogModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel, UserStoryBoardDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        protected override void SetupDialog(ViewModel contextViewModel, UserStoryBoardDialogModel dialogModel)
        {
            // No filter or preload is set when no pattern, or no project-owned ancestor above it,
            // is found.
            if (IsInPattern(contextViewModel, out var patternEntityId, out var topMostPackageEntityId))
            {
                var filter = BuildFilterForPatternHierarchy(patternEntityId, topMostPackageEntityId);
                dialogModel.IsInPatternFilter = filter;
                dialogModel.EntityIdToPreload = patternEntityId;
            }

            // Read-only is only switched on here, never off; a dialog already read-only stays so.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Both out values start as null and may stay null. Only a true result means both were
        /// found.
        /// </summary>
        private static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId)
        {
            patternEntityId = null;
            topMostPackageEntityId = null;

            // Climbs the parent chain to the nearest Pattern. On break, viewModel still points at
            // that pattern, so the next loop starts from it. If no pattern exists, viewModel ends
            // as null and the next loop is skipped.
            while (viewModel != null)
            {
                if (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    patternEntityId = viewModel.EntityId;
                    break;
                }
                viewModel = viewModel.ParentViewModel;
            }

            // From the pattern upwards, finds the first view model whose owner is a Project; that
            // view model's own entity is the top-most package. Example: board, activity, pattern,
            // package owned by the project gives the pattern id and that package's id.
            while (viewModel != null)
            {
                if (viewModel.OwnerEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
                {
                    topMostPackageEntityId = viewModel.EntityId;
                    return true;
                }
                viewModel = viewModel.ParentViewModel;
            }

            // Reached when there is no pattern, or no project-owned ancestor above it.
            return false;
        }

        private static Filter BuildFilterForPatternHierarchy(EntityId patternEntityId, EntityId topMostPackageEntityId)
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            
            // Read left to right, the conditions form three groups joined by OR: packages with an
            // Activity stereotype in their hierarchy and below the top-most package.
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Activity", CombinationOperatorToPreviousCondition = Operator.AND });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = topMostPackageEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND });

            // Second group: activities below the found pattern.
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", CombinationOperatorToPreviousCondition = Operator.OR });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = patternEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND });

            // Third group: patterns in the found pattern's hierarchy. The ids go in as their Id
            // strings.
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsElementInPatternHierarchy", Param = patternEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND });
            filter.Condition = combinedCondition;
            
            return filter;
        }
    }
}
