/*
 * Builds query browser dialogs for choosing the target element of a context element command, then
 * reads back and checks what the user picked. QueryDialog routes on the execution kind and on
 * whether the context is an organization to one of several private builders. Each builder
 * assembles Filter objects, either from the expression-bodied filter properties or from the
 * pattern-aware GetContextTypeFilter, and hands them with the context view model to
 * ViewModelService.ExecuteOperation on the browser service under one of three operation ids. After
 * the dialog, GetSelectedElements pulls the selection out of whichever of three dialog model types
 * came back. ValidateSelectedElement then throws unless the chosen entity type id fits the same
 * execution kind, and GetSelectedElementName yields a display name; the class keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils
{
   /// <summary>
   /// Provides some helper methods for GetContextElementCommand.
   /// </summary>
   internal class QueryContextElementCommandHelper
   {
      #region [ Constants ]

      /// <summary>
      /// The service id and the three operation ids are passed to ExecuteOperation;
      /// GetDialogForSelectOfActivity casts the result of the elements-and-activities operation to
      /// SelectElementsAndActivitiesDialogModel, so that operation has to keep producing that model
      /// type.
      /// </summary>
      private static string BrowserServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
      private static string QueryBrowserOperationId { get { return "QueryBrowserForSelectElements"; } }
      private static string QueryElementAndActivityBrowserOperationId { get { return "QueryBrowserForSelectElementsAndActivities"; } }
      private static string QueryBrowserForSelectElementOrActivityFromProjectsOperationId { get { return "QueryBrowserForSelectElementsOrActivitiesFromProjects"; } }

      #endregion

      #region [ Public Methods ]

      /// <summary>
      /// Creates a matching query dialog for the specified execution kind.
      /// </summary>
      /// <param name="contextViewModel">The context initial view model.</param>
      /// <param name="executionKind">The execution kind.</param>
      /// <param name="isOrgContext">If <c>true</c>, the context is an organization, otherwise the context is a project.</param>
      /// <param name="owningPatternId">The id of the owning pattern, or null if no owning pattern exists.</param>
      /// <param name="owningPatternHierarchicalId">The hierarchical id of the owning pattern, or null of no owning pattern exists.</param>
      /// <returns>An object of type Ixtevo.RiaFramework.RiaViewModel.ViewModel that represents the querydialog.</returns>
      public static ViewModel QueryDialog(ViewModel contextViewModel, ExecutionKind executionKind, bool isOrgContext, EntityId owningPatternId, string owningPatternHierarchicalId)
      {
         // A fresh, empty list is created on every call and passed to the chosen builder as
         // resultViewModels; it is not handed back to the caller.
         var resultViewModels = new List<ViewModel>();

         switch (executionKind)
         {
            case ExecutionKind.Job:
            case ExecutionKind.ExecutionInProject:
               // Activity selection: in an organization context the browser spans child
               // organizations and projects, while in a project context the choice is narrowed by
               // the owning pattern, if any.
               return isOrgContext ? GetDialogForSelectOfActivityInOrganization(contextViewModel, resultViewModels) : GetDialogForSelectOfActivity(contextViewModel, resultViewModels, owningPatternId, owningPatternHierarchicalId);
            case ExecutionKind.Catalog:
            case ExecutionKind.CatalogInProject:
               return isOrgContext ? GetDialogForSelectOfArtifactInOrganization(contextViewModel, resultViewModels) : GetDialogForSelectOfArtifact(contextViewModel, resultViewModels, owningPatternId, owningPatternHierarchicalId);
            case ExecutionKind.Org:
               // In a project context an Org execution has no dialog and null is returned, so
               // callers must handle null; in an organization context false is passed, so projects
               // are offered alongside organizations.
               return isOrgContext ? GetDialogForSelectOfProjectOrOrganization(contextViewModel, resultViewModels, false) : null;
            case ExecutionKind.IndicatorInProject:
               // Here isOrgContext becomes onlyOrganizations, so an organization context hides
               // projects (NoProjectsFilter) and a project context offers non-template projects.
               return GetDialogForSelectOfProjectOrOrganization(contextViewModel, resultViewModels, isOrgContext);
            default:
               // Every other execution kind falls through to package selection.
               return GetDialogForSelectOfPackage(contextViewModel, resultViewModels, owningPatternId, owningPatternHierarchicalId);
         }
      }

      private static ViewModel GetDialogForSelectOfArtifactInOrganization(ViewModel contextViewModel, List<ViewModel> resultViewModels)
      {
         // Non-template child organizations and projects, elements with the Artifact stereotype
         // somewhere in their hierarchy, and no patterns.
         var filters = new[] { OrganizationsWithoutTemplatesFilter, ProjectsWithoutTemplatesFilter, ArtifactFilter, NoPatternFilter };
         return ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserForSelectElementOrActivityFromProjectsOperationId, contextViewModel, contextViewModel, filters, resultViewModels);
      }

      private static ViewModel GetDialogForSelectOfArtifact(ViewModel contextViewModel, List<ViewModel> resultViewModels, EntityId owningPatternId, string owningPatternHierarchicalId)
      {
         var contextFilter = GetContextTypeFilter("Artifact", owningPatternId, owningPatternHierarchicalId);

         // Artifacts in a project context use the elements-and-activities browser with the single
         // pattern-aware filter.
         var validName = QueryElementAndActivityBrowserOperationId;
         return ViewModelService.ExecuteOperation(BrowserServiceId, validName, contextViewModel, contextViewModel, new[] { contextFilter }, resultViewModels);
      }

      private static Filter GetContextTypeFilter(string contextStereoTypeName, EntityId owningPatternId, string owningPatternHierarchicalId)
      {
         // Read as written, the built condition is (stereotype and not Pattern), and with an
         // owning pattern additionally OR ((is Pattern or stereotype) AND (in parent hierarchy of
         // the hierarchical id or in child hierarchy of the pattern id)); the operator between the
         // first group's two predicates is whatever the framework's default is.
         var contextFilter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
         var filterCondition = new CombinedCondition();

         var onlyArtifactFilter = new CombinedCondition();
         filterCondition.AddSubCondition(onlyArtifactFilter);
         onlyArtifactFilter.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = contextStereoTypeName });
         onlyArtifactFilter.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
            Negate = true
         });

         // The pattern group is only added when an owning pattern id is given, which also keeps
         // owningPatternId.Id from being read on null; with null the filter holds just the
         // stereotype and not-Pattern part.
         if (owningPatternId != null)
         {
            var artifactFilterOr = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.AND };
            var firstPart = artifactFilterOr;
            firstPart.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR });
            firstPart.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = contextStereoTypeName, CombinationOperatorToPreviousCondition = Operator.OR });

            var baseArtifact = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.AND };
            var secondPart = baseArtifact;
            secondPart.AddSubCondition(new PredicateCondition { PredicateType = "IsInParentHierarchyOf", Param = owningPatternHierarchicalId });
            // The parent check takes the hierarchical id string, the child check takes the plain
            // id of the owning pattern.
            secondPart.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = owningPatternId.Id, CombinationOperatorToPreviousCondition = Operator.OR });

            var orFilter = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.OR };
            // firstPart and secondPart are only second names for artifactFilterOr and
            // baseArtifact, so this group holds exactly two sub-conditions, joined by the AND set
            // on baseArtifact.
            orFilter.AddSubCondition(firstPart);
            orFilter.AddSubCondition(baseArtifact);

            // orFilter carries Operator.OR, joining it to the stereotype group added earlier to
            // filterCondition.
            filterCondition.AddSubCondition(orFilter);
         }
         contextFilter.Condition = filterCondition;
         return contextFilter;
      }

      private static ViewModel GetDialogForSelectOfPackage(ViewModel contextViewModel, List<ViewModel> resultViewModels, EntityId owningPatternId, string owningPatternHierarchicalId)
      {
         var filter = GetContextTypeFilter("Package", owningPatternId, owningPatternHierarchicalId);

         // The active organization is read on every call, so the browser choice follows the
         // current workspace: with an organization, the cross-project browser plus organization
         // and project filters; without one, the plain element browser with only the package
         // filter.
         if (WorkspaceService.GetActiveOrganization() != null)
         {
            return ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserForSelectElementOrActivityFromProjectsOperationId, contextViewModel, contextViewModel, new[] { filter, OrganizationsWithoutTemplatesFilter, ProjectsWithoutTemplatesFilter }, resultViewModels);
         }
         else
         {
            return ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserOperationId, contextViewModel, contextViewModel, new[] { filter }, resultViewModels);
         }
      }

      /// <summary>
      /// Each filter property builds a new Filter on every read, so each array or list gets its own
      /// instances and none are shared between dialogs.
      /// </summary>
      private static Filter ArtifactFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Artifact" } };

      private static Filter ActivityFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Activity" } };

      private static Filter NoActivityFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", Negate = true } };

      private static Filter NoPackagesFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", Negate = true } };

      private static Filter NoPatternFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", Negate = true } };

      private static Filter NoProjectsFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", Negate = true } };

      /// <summary>
      /// Unlike the IElement filters, which use the "*" collection, these two target the Projects
      /// and ChildOrganizations collections and drop templates through a negated predicate.
      /// </summary>
      private static Filter ProjectsWithoutTemplatesFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CollectionName = "Projects", Condition = new PredicateCondition { PredicateType = "IsTemplateProject", Negate = true } };

      private static Filter OrganizationsWithoutTemplatesFilter =>
         new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", CollectionName = "ChildOrganizations", Condition = new PredicateCondition { PredicateType = "IsTemplateOrganization", Negate = true } };

      private static ViewModel GetDialogForSelectOfProjectOrOrganization(ViewModel contextViewModel, List<ViewModel> resultViewModels, bool onlyOrganizations)
      {
         // Organizations without templates, no packages and no activities always apply; for
         // example onlyOrganizations = true yields four filters ending in NoProjectsFilter, false
         // yields four ending in ProjectsWithoutTemplatesFilter.
         var filters = new List<Filter> { OrganizationsWithoutTemplatesFilter, NoPackagesFilter, NoActivityFilter };
         if (onlyOrganizations)
         {
            filters.Add(NoProjectsFilter);
         }
         else
         {
            filters.Add(ProjectsWithoutTemplatesFilter);
         }
         return ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserForSelectElementOrActivityFromProjectsOperationId, contextViewModel, contextViewModel, filters.ToArray(), resultViewModels);
      }

      private static ViewModel GetDialogForSelectOfActivity(ViewModel contextViewModel, List<ViewModel> resultViewModels, EntityId owningPatternId, string owningPatternHierarchicalId)
      {
         var filters = new List<Filter>();

         // Without an owning pattern, activities come from the Activity stereotype and packages
         // are excluded; with one, the pattern-aware filter alone decides.
         if (owningPatternId == null)
         {
            filters.Add(ActivityFilter);
            filters.Add(NoPackagesFilter);
         }
         else
         {
            var filter = GetContextTypeFilter("Activity", owningPatternId, owningPatternHierarchicalId);
            filters.Add(filter);
         }

         // The direct cast throws InvalidCastException if the operation returns another model
         // type; this builder also passes a List rather than an array.
         var result = (SelectElementsAndActivitiesDialogModel)ViewModelService.ExecuteOperation(BrowserServiceId, QueryElementAndActivityBrowserOperationId, contextViewModel, contextViewModel, filters, resultViewModels);
         // Both the core activity view model and the pattern activity view model, the latter by
         // full type name, are registered as valid selections on the dialog.
         result.AddValidViewModelType(typeof(CoreActivityViewModel));
         result.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel");

         return result;
      }

      private static ViewModel GetDialogForSelectOfActivityInOrganization(ViewModel contextViewModel, List<ViewModel> resultViewModels)
      {
         // Same layout as the organization artifact dialog, but with the Activity stereotype and
         // packages rather than patterns excluded.
         var filters = new[] { OrganizationsWithoutTemplatesFilter, ProjectsWithoutTemplatesFilter, ActivityFilter, NoPackagesFilter };
         return ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserForSelectElementOrActivityFromProjectsOperationId, contextViewModel, contextViewModel, filters, resultViewModels);
      }

      /// <summary>
      /// Gets the selected elements from the specified dialog model.
      /// </summary>
      /// <param name="dialogModel">The dialog model.</param>
      /// <returns>A collection of the selected elements.</returns>
      public static IEnumerable<ViewModel> GetSelectedElements(ViewModel dialogModel)
      {
         // Stays null for any other dialog model type, and for a null dialogModel since the type
         // tests fail on null, so callers must handle a null result.
         IEnumerable<ViewModel> result = null;
         if (dialogModel is SelectElementsDialogModel)
         {
            result = ((SelectElementsDialogModel)dialogModel).SelectedElements;
         }
         else if (dialogModel is SelectElementsAndActivitiesDialogModel)
         {
            result = ((SelectElementsAndActivitiesDialogModel)dialogModel).SelectedElements;
         }
         else if (dialogModel is SelectElementsOrActivitiesFromProjectsDialogModel)
         {
            result = ((SelectElementsOrActivitiesFromProjectsDialogModel)dialogModel).SelectedElements;
         }

         return result;
      }

      /// <summary>
      /// Validates the selected element against the specified execution kind.
      /// </summary>
      /// <param name="executionKind">The execution kind.</param>
      /// <param name="isOrgContext">if set to <c>true</c> the execution context is an organization, otherwise it is a project.</param>
      /// <param name="selectedElementId">The selected element id.</param>
      /// <exception cref="System.Exception">Selected element is not an activity.
      /// or
      /// Selected element is not an artifact.
      /// or
      /// Selected element is not a project or organization.
      /// or
      /// Selected element is not a project.
      /// or
      /// Selected element is not a package.</exception>
      public static void ValidateSelectedElement(ExecutionKind executionKind, bool isOrgContext, EntityId selectedElementId)
      {
         // Checks compare EntityTypeId as exact strings, and selectedElementId must not be null or
         // the first property read throws.
         switch (executionKind)
         {
            case ExecutionKind.Job:
            case ExecutionKind.ExecutionInProject:
               // For example, a selected artifact under ExecutionKind.Job fails here with
               // "Selected element is not an activity.".
               if (selectedElementId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
               {
                  throw new Exception("Selected element is not an activity.");
               }
               break;
            case ExecutionKind.Catalog:
            case ExecutionKind.CatalogInProject:
               if (selectedElementId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")
               {
                  throw new Exception("Selected element is not an artifact.");
               }
               break;
            case ExecutionKind.Org:
            case ExecutionKind.IndicatorInProject:
               // Org and IndicatorInProject share one rule: an organization context accepts a
               // project or an organization, a project context accepts only a project.
               if (isOrgContext)
               {
                  if (selectedElementId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project" && selectedElementId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
                  {
                     throw new Exception("Selected element is not a project or organization.");
                  }
               }
               else if (selectedElementId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
               {
                  throw new Exception("Selected element is not a project.");
               }
               break;
            default:
               // Every remaining kind expects the package interface type id exactly, matching the
               // package dialog built by QueryDialog's default branch.
               if (selectedElementId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
               {
                  throw new Exception("Selected element is not a package.");
               }
               break;
         }
      }

      /// <summary>
      /// Gets the name of the selected element.
      /// </summary>
      /// <param name="selectedElement">The selected element.</param>
      /// <returns>The value of the element's Name property, or its id if there is none.</returns>
      public static string GetSelectedElementName(ViewModel selectedElement)
      {
         // Reflection on the runtime type finds a public instance property called Name;
         // GetProperty throws AmbiguousMatchException if more than one such property matches.
         PropertyInfo nameProperty = selectedElement.GetType().GetProperty("Name");
         if (nameProperty != null)
         {
            object nameValue = nameProperty.GetValue(selectedElement, null);
            // A Name that is missing, null or not a string falls back to the element's Id; for
            // example a view model whose Name returns null yields its Id.
            if (nameValue != null && nameValue is string)
            {
               return (string)nameValue;
            }
         }
         return selectedElement.Id;
      }

      #endregion
   }
}
