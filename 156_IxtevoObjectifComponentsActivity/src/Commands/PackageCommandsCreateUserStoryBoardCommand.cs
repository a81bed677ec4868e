/*
 * Adds a create command to package entities for a user story board. The base command runs Execute
 * and calls the InitDialog override. If the calling view lies under a Pattern, InitDialog finds
 * that pattern and the nearest ancestor view owned by a Project. It then builds a filter that
 * limits the dialog's elements to that hierarchy. The filter is stored on the dialog model and the
 * pattern is marked for preloading. Otherwise the base dialog setup applies. CanExecute adds
 * checks for create access on the context entity and workspace-menu permission for the board type.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using FilterPredicateType = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants.PredicateType;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")]
    public class PackageCommandsCreateUserStoryBoardCommand : GenericCreateViewWithDialogCmd<UserStoryBoardDialogModel>, IGenericConfigurableCommand
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, UserStoryBoardDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog is not built here as in the chart commands. Deferring to base lets the
            // InitDialog override below supply it.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// When IsInPattern returns false, its out values are ignored, even if a pattern was found
        /// without a Project-owned ancestor.
        /// </summary>
        public override UserStoryBoardDialogModel InitDialog(ViewModel contextViewModel)
        {
            // If create is executed in/under Pattern, limit existing Packages (that can contain result) to those in same hierarchy.
            if (IsInPattern(contextViewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId))
            {
                Filter isInPatternFilter = BuildFilterForPatternHierarchy(patternEntityId, topMostPackageEntityId);
                // The filter is passed with query depth 0 rather than DialogModelQueryDepth. It is
                // also assigned to the model below so that later dialog queries can reuse it.
                var dialogModel = ViewModelService.InitViewModel<UserStoryBoardDialogModel>(DevianceContextEntityId, 0, new[] { isInPatternFilter });
                dialogModel.IsInPatternFilter = isInPatternFilter;
                dialogModel.EntityIdToPreload = patternEntityId;

                return dialogModel;
            }

            return base.InitDialog(contextViewModel);
        }

        /// <summary>
        /// The first loop climbs ParentViewModel to the nearest Pattern view and leaves viewModel
        /// null if none exists, which skips the second loop. The second loop begins at the pattern
        /// view, not above it, and stops at the first view whose OwnerEntityId is a Project; that
        /// view's EntityId becomes the top package. Example: Story S under Pattern X, X under
        /// Package Q, Q owned by Project. The result is pattern X, top package Q, and true.
        /// </summary>
        private static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId)
        {
            patternEntityId = null;
            topMostPackageEntityId = null;

            for (; viewModel != null; viewModel = viewModel.ParentViewModel)
            {
                if (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    patternEntityId = viewModel.EntityId;
                    break;
                }
            }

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

        private static Filter BuildFilterForPatternHierarchy(EntityId patternEntityId, EntityId topMostPackageEntityId)
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            // The predicates are chained in insertion order, each joined to the one before by its
            // operator. This yields three branches: Activity-stereotyped packages under the top
            // package, Activities under the pattern, and Patterns within the pattern hierarchy.
            // How these branches group is decided by CombinedCondition.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = nameof(FilterPredicateType.IsOfType),
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = nameof(FilterPredicateType.AnyElementInHierarchyHasStereotype),
                Param = "Activity",
                CombinationOperatorToPreviousCondition = Operator.AND,
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = nameof(FilterPredicateType.IsInChildHierarchyOf),
                Param = topMostPackageEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = nameof(FilterPredicateType.IsOfType),
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = nameof(FilterPredicateType.IsInChildHierarchyOf),
                Param = patternEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = nameof(FilterPredicateType.IsOfType),
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = nameof(FilterPredicateType.IsElementInPatternHierarchy),
                Param = patternEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
            });

            filter.Condition = condition;
            return filter;
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The null check comes before contextViewModel.EntityId is read, so a null context
            // returns false without dereferencing. base.CanExecute is still called first with the
            // raw argument.
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard", null);
        }
    }
}
