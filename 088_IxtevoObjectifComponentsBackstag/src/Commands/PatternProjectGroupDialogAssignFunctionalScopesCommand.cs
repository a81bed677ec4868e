/*
 * Lets the user pick functional scopes in a browse dialog and adds them as assignments to a
 * pattern project group. The base command calls the BrowseAssignableFunctionalScopes operation of
 * the UserService with the filters from GetFilters. It then passes the finished dialog to
 * ProcessSelection, which creates one assignment for each selected scope.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(500)]
   [CommandRequiredAccessRight(AccessKind.None)]
   public class PatternProjectGroupDialogAssignFunctionalScopesCommand : SelectFromDialogAndProcessCmd<PatternProjectGroupDialogModel, AssignableFunctionalScopesDialogModel>
   {
      protected override string ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService"; }
      }

      protected override string OperationId
      {
         get { return "BrowseAssignableFunctionalScopes"; }
      }

      public override IEnumerable<ViewModel> ProcessSelection(PatternProjectGroupDialogModel contextViewModel, AssignableFunctionalScopesDialogModel dialogModel)
      {
         // When nothing is selected, no assignment is created.
         if (!dialogModel.FunctionalScopes.Any(p=>p.IsSelected))
         {
            return null;
         }

         // Each selected scope becomes a new assignment holding its id and name. No duplicate
         // check is made here; the second filter keeps scopes that are already assigned out of the
         // browse list.
         foreach (var functionalScope in dialogModel.FunctionalScopes.Where(p => p.IsSelected))
         {
            var functionalScopeAssignment = contextViewModel.CreateItemInFunctionalScopeAssignments(true);
            functionalScopeAssignment.FunctionalScopeId = functionalScope.EntityId;
            functionalScopeAssignment.FunctionalScopeName = functionalScope.Name;
         }

         // Null is returned in both branches.
         return null;
      }

      protected override IEnumerable<Filter> GetFilters(PatternProjectGroupDialogModel contextViewModel)
      {
         // The filters are produced lazily, so the second one reads the current assignments only
         // when the caller enumerates that far.
         yield return CreateFunctionalScopeOnlyFilter();
         yield return CreateAlreadyIncludedScopesFilter(contextViewModel);
      }


      private Filter CreateFunctionalScopeOnlyFilter()
      {
         var filter = new Filter()
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*"
         };

         // The three predicates are chained in order, and each later predicate states how it joins
         // the one before it (OR, then AND). How the chain is grouped is decided by
         // CombinedCondition.
         var condition = new CombinedCondition();
         condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
         
         condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "AnyElementInHierarchyIsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope",
            CombinationOperatorToPreviousCondition = Operator.OR
         });

         condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope",
            CombinationOperatorToPreviousCondition = Operator.AND
         });

         filter.Condition = condition;
         return filter;
      }

      private Filter CreateAlreadyIncludedScopesFilter(PatternProjectGroupDialogModel contextViewModel)
      {
         // The ids of the current assignments are joined with '|'. For example, ids 7 and 12 give
         // "7|12". With Negate set, elements with those ids are excluded.
         string idsOfIncludedFunctionalScopes = String.Join("|", contextViewModel.FunctionalScopeAssignments.Select(scope => scope.FunctionalScopeId.Id));

         var filter = new Filter()
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = new PredicateCondition
            {
               PredicateType = "ElementHasIdIn",
               Param = idsOfIncludedFunctionalScopes,
               Negate = true
            }
         };

         return filter;
      }
   }
}
