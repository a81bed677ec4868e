/*
 * Adds a create command to package entities for a Kanban board. The base command drives Execute
 * and calls InitDialog. When the calling view sits under a Pattern, InitDialog walks the parent
 * view-model chain to find that pattern and the top package owned by a Project. It then builds a
 * filter that restricts the dialog's candidate elements to that hierarchy. It also stores the
 * filter on the dialog model and asks it to preload the pattern. Outside a pattern, the base
 * dialog setup is used. CanExecute also needs create access on the context entity and
 * workspace-menu permission for the board type.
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
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
    public class PackageCommandsCreateKanbanBoardCommand : GenericCreateViewWithDialogCmd<KanbanBoardDialogModel>, IGenericConfigurableCommand
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, KanbanBoardDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Unlike the chart commands in this document, which build and show their dialog
            // themselves, this one leaves that to the base command so that the InitDialog override
            // takes effect.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Both out values are used only when IsInPattern returns true. A partly found hierarchy
        /// falls through to the base dialog.
        /// </summary>
        public override KanbanBoardDialogModel InitDialog(ViewModel contextViewModel)
        {
            // If create is executed in/under Pattern, limit existing Packages (that can contain result) to those in same hierarchy.
            if (IsInPattern(contextViewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId))
            {
                Filter isInPatternFilter = BuildFilterForPatternHierarchy(patternEntityId, topMostPackageEntityId);
                // Query depth 0 is passed here instead of DialogModelQueryDepth. The filter is
                // both applied at load time and kept on the model for later use.
                var dialogModel = ViewModelService.InitViewModel<KanbanBoardDialogModel>(DevianceContextEntityId, 0, new[] { isInPatternFilter });
                dialogModel.IsInPatternFilter = isInPatternFilter;
                dialogModel.EntityIdToPreload = patternEntityId;

                return dialogModel;
            }

            return base.InitDialog(contextViewModel);
        }

        /// <summary>
        /// Works in two passes over ParentViewModel. The first pass stops at the nearest view whose
        /// entity is a Pattern; if there is none, viewModel ends null and the result is false. The
        /// second pass starts at that pattern view itself and returns the first view whose owner is
        /// a Project. Example: Activity A under Pattern X, X under Package P, and P owned by
        /// Project. The first pass gives X. The second pass checks X (owner P, so no), then P
        /// (owner Project), so it returns true with topMost = P. If no Project-owned view follows,
        /// the result is false but patternEntityId stays set.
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

            // The seven predicates are added in order. Each one is joined to the previous by its
            // operator, and the first has none. Read in sequence: Activity-stereotyped packages
            // under the top package, OR Activities under the pattern, OR Patterns in the pattern
            // hierarchy. How AND and OR are grouped is decided by CombinedCondition.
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
            // Because && short-circuits, contextViewModel.EntityId is read only after the null
            // check. base.CanExecute still receives a null context.
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard", null);
        }
    }
}
