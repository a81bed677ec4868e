/*
 * Lets the user pick more functional scopes to include in a functional scope configuration. The
 * selection dialog is fed by the service operation named by ModelServiceId and OperationId,
 * narrowed by the filters from GetFilters. The first filter keeps packages, elements with a
 * functional scope in their hierarchy, and functional scopes. The second filter hides scopes that
 * are already included and the configured scope itself. ProcessSelection then turns each checked
 * scope into a new composition entry.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class FunctionalScopeConfigurationWindowAddIncludedFunctionalScopeCommand : SelectFromDialogAndProcessCmd<FunctionalScopeConfigurationWindowModel, AssignableFunctionalScopesDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService"; }
        }

        protected override string OperationId
        {
            get { return "BrowseAssignableFunctionalScopes"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(FunctionalScopeConfigurationWindowModel contextViewModel, AssignableFunctionalScopesDialogModel dialogModel)
        {
            // With nothing checked, the method returns before touching the configuration, so no
            // entries are created.
            if (! dialogModel.FunctionalScopes.Any (p => p.IsSelected ))
            {
                return null;
            }

            // Each checked scope gets its own new entry carrying that scope's id and name. Both
            // paths return null, so no view models are handed back to the caller.
            foreach (var functionalScopeViewModel in dialogModel.FunctionalScopes.Where(p => p.IsSelected))
            {
                FunctionalScopeCompositionViewModel insertedViewModel = contextViewModel.CreateItemInIncludedFunctionalScopes(true);
                insertedViewModel.IncludedFunctionalScopeId = functionalScopeViewModel.EntityId;
                insertedViewModel.IncludedFunctionalScopeName = functionalScopeViewModel.Name;
            }
            return null;
        }

        protected override IEnumerable<Filter> GetFilters(FunctionalScopeConfigurationWindowModel contextViewModel)
        {
            yield return CreateFunctionalScopeOnlyFilter();
            yield return CreateAlreadyIncludedScopesFilter(contextViewModel);
        }

        private Filter CreateFunctionalScopeOnlyFilter()
        {
            // The three sub-conditions are chained with the operators given: IsOfType IPackage,
            // then OR AnyElementInHierarchyIsOfType FunctionalScope, then AND IsOfType
            // FunctionalScope.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(IPackage).FullName,
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyIsOfType",
                Param = typeof(FunctionalScope).FullName,
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(FunctionalScope).FullName,
                CombinationOperatorToPreviousCondition = Operator.AND,
            });

            return new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*",
                Condition = condition,
            };
        }

        private Filter CreateAlreadyIncludedScopesFilter(FunctionalScopeConfigurationWindowModel contextViewModel)
        {
            // The configured scope's own id is appended, so a scope is never offered for inclusion
            // in itself.
            var alreadyIncludedScopeIds = contextViewModel.IncludedFunctionalScopes
                .Select(scope => scope.IncludedFunctionalScopeId.Id)
                .Concat(new[] {contextViewModel.EntityId.Id});

            // For example, included ids 5 and 9 plus the own id 2 join to "5|9|2". Negate = true
            // turns ElementHasIdIn into an exclusion of exactly those ids.
            var idsAsOneString = string.Join("|", alreadyIncludedScopeIds);
            return new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = idsAsOneString,
                    Negate = true,
                },
            };
        }
    }
}
