namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.RiaFramework.RiaServicesNHibernate;
   using NHibernate;
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// Extension class that defines a set of helper methods for the form entity
   /// </summary>
   public static class FormExtension
   {
      private const string AbstractDiagramStereoTypeName = "AbstractDiagram";

      /// <summary>
      /// Checks if a form belongs to a diagram context
      /// </summary>
      /// <param name="form">Form to check against</param>
      /// <returns>True if the form belongs to a diagram context</returns>
      public static bool IsFormForDiagram(this Form form)
      {
         // A null form is treated as not belonging to a diagram.
         if (form == null)
         {
            return false;
         }

         // Matches the diagram stereotype itself and any stereotype derived from it.
         return form.ContextStereoType.IsStereotypeOrSubStereotypeOf(AbstractDiagramStereoTypeName);
      }

      /// <summary>
      /// Avoid having more than one active default form for the same query instance
      /// </summary>
      /// <param name="contextForm">Context form to check against</param>
      public static void ResetQueryInstanceDefaultForms(this Form contextForm)
      {
         // Only the given form's default flag is kept; siblings in the same query instance lose
         // theirs.
         if (contextForm == null)
         {
            return;
         }

         // Whenever the current form is no longer the default one
         // there is nothing to reset
         if (!contextForm.IsDefault)
         {
            return;
         }

         if (contextForm.ContextQueryInstance == null)
         {
            return;
         }

         // Changes are made on the attached entities and are persisted by the surrounding session.
         foreach (Form form in contextForm.ContextQueryInstance.Forms)
         {
            // Skips the context form and forms that are not the default one
            if (form.Id == contextForm.Id || !form.IsDefault)
            {
               continue;
            }

            form.IsDefault = false;
         }
      }

      /// <summary>
      /// Gets the 'best-match' default form available, based on the current context stereotype.
      /// </summary>
      /// <param name="availableForms">Forms collection to evaluate from</param>
      /// <param name="session">The current runtime session</param>
      /// <returns>The 'best-match' default form, or null when there is no default form available</returns>
      public static Form GetDefaultForm(this IEnumerable<Form> availableForms, RiaSession session)
      {
         Form result = null;

         if (availableForms == null)
         {
            return result;
         }

         // We group the possible default forms by their stereotypes and then sort them 
         // to give priority to forms with a more refined hierarchy.

         var groupedFormsByStereotypeOrderedByHierarchy = from f in availableForms
                                                          group f by f.ContextStereoType into g
                                                          orderby g.Key.HierarchicalSuperStereotypeId descending
                                                          select g;

         foreach (var group in groupedFormsByStereotypeOrderedByHierarchy)
         {
            // Any default form in the group wins, whatever its execution kind.
            result = group.FirstOrDefault(f => f.IsDefault);

            // We already find a valid default form, there is nothing more to do
            if (result != null)
            {
               break;
            }

            // When there is only one form for a given stereotype (the current one), 
            // it will be the 'best-match' default form.
            result = group.Count() == 1 ? group.First() : null;

            // The single form is only accepted for artifacts and artifact relationships.

            if (result != null)
            {
               string hierarchy = result.ContextStereoType.GetStereoTypeHierarchy(session);

               // The hierarchy string is pipe-separated, so only stereotypes whose root is
               // Artifact or ArtifactRelationship keep the single-form fallback.
               if (hierarchy.EndsWith("|" + typeof(Artifact).Name) || hierarchy.EndsWith("|" + typeof(ArtifactRelationship).Name))
               {
                  break;
               }

               result = null;
            }
         }

         return result;
      }

      /// <summary>
      /// Gets the 'best-match' default form for creating records (based on the current context stereotype), 
      /// availables inside a specific collection. 
      /// </summary>
      /// <param name="availableForms">Forms collection to evaluate from</param>
      /// <param name="session">The current runtime session</param>
      /// <returns>The 'best-match' default form for creating records, or null when there is no default form available</returns>
      public static Form GetDefaultFormForCreate(this IEnumerable<Form> availableForms, RiaSession session)
      {
         // Create uses the Create execution kind, with Anywhere as a fallback.
         return GetDefaultForm(availableForms, session, false);
      }

      /// <summary>
      /// Gets the 'best-match' default form for editing records (based on the current context stereotype), 
      /// availables inside a specific collection.
      /// </summary>
      /// <param name="availableForms">Forms collection to evaluate from</param>
      /// <param name="session">The current runtime session</param>
      /// <returns>The 'best-match' default form for editing records, or null when there is no default form available</returns>
      public static Form GetDefaultFormForEdit(this IEnumerable<Form> availableForms, RiaSession session)
      {
         // Edit uses the Edit execution kind, with Anywhere as a fallback.
         return GetDefaultForm(availableForms, session, true);
      }

      /// <summary>
      /// Gets the 'best-match' default form available (based on the current context stereotype), 
      /// availables inside a specific collection.
      /// </summary>
      /// <param name="availableForms">Forms collection to evaluate from</param>
      /// <param name="session">The current runtime session</param>
      /// <param name="isEditForm">Inform if the default form should support editing records?</param>
      /// <returns>The 'best-match' default form, or null when there is no default form available</returns>
      private static Form GetDefaultForm(this IEnumerable<Form> availableForms, RiaSession session, bool isEditForm)
      {
         Form result = null;

         if (availableForms == null)
         {
            return result;
         }

         // We group the possible default forms by their stereotypes and then sort them 
         // to give priority to forms with a more refined hierarchy.

         var groupedFormsByStereotypeOrderedByHierarchy = from f in availableForms
                                                          group f by f.ContextStereoType into g
                                                          orderby g.Key.HierarchicalSuperStereotypeId descending
                                                          select g;

         foreach (var group in groupedFormsByStereotypeOrderedByHierarchy)
         {
            // Searches inside one stereotype group first; a form for the exact kind beats an
            // Anywhere form.
            result = GetDefaultForm(group, session, isEditForm);

            // We already find a valid default form, there is nothing more to do
            if (result != null)
            {
               break;
            }

            // When there is only one form for a given stereotype (the current one), 
            // it will be the 'best-match' default form.
            result = group.Count() == 1 ? group.First() : null;

            // The single form is only accepted for artifacts and artifact relationships
            // and when it is a default form for the expected execution kind.

            if (result != null)
            {
               string hierarchy = result.ContextStereoType.GetStereoTypeHierarchy(session);

               // Non-artifact groups drop the fallback and move on to the next, less refined
               // group.
               if (!hierarchy.EndsWith("|" + typeof(Artifact).Name) && !hierarchy.EndsWith("|" + typeof(ArtifactRelationship).Name))
               {
                  result = null;
                  continue;
               }

               if (IsValidDefaultForm(result, isEditForm ? FormExecutionKind.Edit : FormExecutionKind.Create) || IsValidDefaultForm(result, FormExecutionKind.CreateAndEdit))
               {
                  break;
               }

               result = null;
            }
            else
            {
               // When there is a form with ObjectiF type defined we
               // abort the search since the ObjectiF type cannot be emulated

               if (!string.IsNullOrEmpty(group.Key.ObjectiFType))
               {
                  result = null;
                  break;
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Gets the 'best-match' default form available (based on the current context stereotype), 
      /// availables inside a specific collection.
      /// </summary>
      /// <param name="availableForms">Forms collection to evaluate from</param>
      /// <param name="session">The current runtime session</param>
      /// <param name="isEditForm">Inform if the default form should support editing records?</param>
      /// <returns>The 'best-match' default form, or null when there is no default form available</returns>
      private static Form GetDefaultForm(IGrouping<IStereoType, Form> availableForms, RiaSession session, bool isEditForm)
      {
         Form result = null;

         FormExecutionKind operatedExecutionKind = isEditForm ? FormExecutionKind.Edit : FormExecutionKind.Create;

         // A form matching the exact kind returns at once; otherwise the first Anywhere default
         // met is kept.
         foreach (var item in availableForms)
         {
            // Iterates to find the default form which supports the expected execution kind
            if (IsValidDefaultForm(item, operatedExecutionKind))
            {
               return item;
            }

            // Iterates to find the single default form but save it anyway as a fallback
            //
            // Note: Since we don't know if more forms will be
            // iterated, we will keep the last one which probably is
            // the least specific (requirement: categorized data only).
 
            if (result == null && IsValidDefaultForm(item, FormExecutionKind.CreateAndEdit))
            {
               result = item;
               continue;
            }
         }

         return result;
      }

      /// <summary>
      /// Checks if a form is valid to act as the default for the current query instance and current execution type
      /// </summary>
      /// <param name="form">Form to check</param>
      /// <param name="expectedExecutionKind">Expected form execution kind</param>
      private static bool IsValidDefaultForm(Form form, FormExecutionKind expectedExecutionKind)
      {
         // Non-default forms never qualify, whatever their execution kind.
         if (!form.IsDefault)
         {
            return false;
         }

         // Anywhere is matched only when it is passed explicitly; a form of kind Anywhere does not
         // match Edit or Create here.
         return form.FormExecutionKind == expectedExecutionKind;
      }

   }
}
