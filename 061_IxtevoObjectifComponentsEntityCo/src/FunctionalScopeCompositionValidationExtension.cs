namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.RiaFramework.RiaServicesNHibernate;
   using NHibernate;
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// A class that defines an extension point for validating a functional scope composition
   /// </summary>
   public class FunctionalScopeCompositionValidationExtension : EntityExtensionBase<FunctionalScopeComposition>
   {
      /// <summary>
      /// Returns the identifier of this extension, which is always preValidate.
      /// </summary>
      /// <returns>The identifier of this extension</returns>
      public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.Validation;
      }

      /// <summary>
      /// The validation method for a functional scope composition specialized
      /// for checking if the given relationship is already defined
      /// </summary>
      /// <param name="session">Current NHibernate session</param>
      /// <param name="entity">The functional scope composition entity to validate</param>
      /// <returns>An empty string if the validation goes well, otherwise returns the validation message</returns>
      public override string OnValidate(ISession session, FunctionalScopeComposition entity)
      {
         // Deleted compositions are skipped, because the checks below would count the relationship
         // being removed.
         if (entity.IsEntityDeleted)
         {
            // If the entity is deleted, we skip the validation, to avoid incorrect result with the further request
            return string.Empty;
         }

         FunctionalScope parentScope = entity.IncludingFunctionalScope;
         FunctionalScope includedScope = entity.IncludedFunctionalScope;

         // Avoids a functional scope being declared multiple times as a child (or the parent) of another given one
         if (parentScope.IncludedFunctionalScopes.Any(rship => (rship.Id != entity.Id) && ((rship.IncludingFunctionalScope.Id == parentScope.Id) && (rship.IncludedFunctionalScope.Id == includedScope.Id) 
            || (rship.IncludedFunctionalScope.Id == parentScope.Id) && (rship.IncludingFunctionalScope.Id == includedScope.Id))))
         {
            return "_MESSAGE_|" +
                  $"FunctionalScopeCompositionValidationExtension_Exceptions_RshpAlreadyExists|{includedScope.Name}|{parentScope.Name}";
         }

         // Check recursive relationship if the new relationship is validated
         var alreadyCheckedScopeIds = new List<long>();
         // Walks upward from the parent through its ancestors; finding the included scope among
         // them means the new link would close a cycle.
         if (HasIncludingFunctionalScope(entity.IncludingFunctionalScope, entity.IncludedFunctionalScope.Id, ref alreadyCheckedScopeIds))
         {
            return "_MESSAGE_|" +
                   "FunctionalScopeCompositionValidationExtension_Exceptions_RecursiveRshpNA";
         }
         return string.Empty;
      }

      /// <summary>
      /// Recursive check: Does a given parent scope include the scope with given included scope id
      /// </summary>
      /// <param name="parentScope">Parent scope from where recursive check begins</param>
      /// <param name="includedScopeId">The included scope id</param>
      /// <param name="alreadyCheckedScopeIds">Defined to check singularly the child scopes</param>
      /// <returns>True, if the given parent scope includes the given included scope id</returns>
      private static bool HasIncludingFunctionalScope(FunctionalScope parentScope, long includedScopeId, ref List<long> alreadyCheckedScopeIds)
      {
         // Each scope is visited once, which stops the walk from looping on cycles already present
         // and bounds it by the number of scopes.
         if (alreadyCheckedScopeIds.Contains(parentScope.Id))
         {
            return false;
         }
         alreadyCheckedScopeIds.Add(parentScope.Id);
         foreach (FunctionalScopeComposition composition in parentScope.IncludingFunctionalScopes)
         {
            // Returns true when the target scope appears as an ancestor at any depth.
            if (composition.IncludingFunctionalScope.Id == includedScopeId)
            {
               return true;
            }
            if (HasIncludingFunctionalScope(composition.IncludingFunctionalScope, includedScopeId, ref alreadyCheckedScopeIds))
            {
               return true;
            }
         }
         return false;
      }
   }
}
