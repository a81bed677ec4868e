/*
 * Lets a project group dialog pick functional scopes to assign. The base command browses
 * candidates through the UserService operation BrowseAssignableFunctionalScopes, restricted by the
 * two filters built here. ProcessSelection then adds one assignment row per selected scope to the
 * context dialog, copying the scope's id and name.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogAddFunctionalScopeAssignmentCommand :
        SelectFromDialogAndProcessCmd<ProjectGroupDialogModel, AssignableFunctionalScopesDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService"; }
        }

        protected override string OperationId
        {
            get { return "BrowseAssignableFunctionalScopes"; }
        }

        /// <summary>
        /// Adds one assignment to the context dialog for each selected scope. It returns null both
        /// when nothing is selected and after adding, so the assignments are its only effect.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ViewModel> ProcessSelection(ProjectGroupDialogModel contextViewModel, AssignableFunctionalScopesDialogModel dialogModel)
        {
            if (!dialogModel.FunctionalScopes.Any(p => p.IsSelected))
            {
                return null;
            }

            foreach (var selectedScope in dialogModel.FunctionalScopes.Where(p => p.IsSelected))
            {
                var viewModel = contextViewModel.CreateItemInFunctionalScopeAssignments(true);

                viewModel.FunctionalScopeId = selectedScope.EntityId;
                viewModel.FunctionalScopeName = selectedScope.Name;
            }


            return null;
        }

        /// <summary>
        /// Yields two filters in order: one limiting candidates by type, and one excluding scopes
        /// already assigned to this project group.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Filter> GetFilters(ProjectGroupDialogModel contextViewModel)
        {
            yield return CreateFunctionalScopeOnlyFilter();
            yield return CreateAlreadyIncludedScopesFilter(contextViewModel);
        }

        private Filter CreateFunctionalScopeOnlyFilter()
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            // Chains three sub-conditions in sequence. The first is IsOfType IPackage. The second,
            // AnyElementInHierarchyIsOfType FunctionalScope, is joined to the first with OR. The
            // third, IsOfType FunctionalScope, is joined to the previous condition with AND.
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
                    PredicateType = "AnyElementInHierarchyIsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });

            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope",
                    CombinationOperatorToPreviousCondition = Operator.AND
                });

            filter.Condition = condition;

            return filter;
        }

        private Filter CreateAlreadyIncludedScopesFilter(ProjectGroupDialogModel contextViewModel)
        {
            // Joins the ids of existing assignments with "|". For example, assignments with ids A
            // and B give "A|B". The negated ElementHasIdIn condition then excludes those elements
            // from the browse result.
            var alreadyAddedItemIds =
                string.Join("|", contextViewModel.FunctionalScopeAssignments.Select(scope => scope.FunctionalScopeId.Id));

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = alreadyAddedItemIds,
                    Negate = true
                }
            };

            return filter;
        }
    }
}
