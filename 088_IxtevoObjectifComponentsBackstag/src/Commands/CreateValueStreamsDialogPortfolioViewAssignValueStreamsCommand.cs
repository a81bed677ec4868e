/*
 * Lets the user pick existing projects in a browser dialog and turns each pick into a value stream
 * on the portfolio page. The members override hooks of SelectFromDialogAndProcessCmd.
 * GetInputViewModel builds the query info for the browser operation named by ModelServiceId and
 * OperationId. GetFilters limits what the browser offers, SetupDialog prepares the returned
 * dialog, and ProcessSelection applies the choice. It shares ProjectsQueuedForRemoval with the
 * remove command: a project removed in this dialog is queued and can be picked again, and picking
 * it takes it off the queue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(300)]
   [CommandRequiredAccessRight(AccessKind.Create)]
   [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream")]
   public class CreateValueStreamsDialogPortfolioViewAssignValueStreamsCommand :
      SelectFromDialogAndProcessCmd<CreateValueStreamsDialogPortfolioViewModel,
         SelectElementsOrActivitiesFromProjectsDialogModel>
   {
      protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

      protected override string OperationId => "QueryBrowserForSelectElementsOrActivitiesFromProjects";

      protected override ViewModel GetInputViewModel(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
      {
         var viewModel = new QueryBrowserInfoModel();
         viewModel.InitNew();

         // The portfolio's owner entity is sent as the preloaded entity, with its children
         // requested as well. SetupDialog expands the browser under it only if the returned dialog
         // carries a PreloadedEntityId.
         viewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
         viewModel.LoadPreloadedEntityChildren = true;

         return viewModel;
      }

      protected override void SetupDialog(CreateValueStreamsDialogPortfolioViewModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
      {
         if (dialogModel.PreloadedEntityId != null)
         {
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
         }

         // Registers the project view model's full type name as a valid view model type on the
         // dialog model.
         dialogModel.AddValidViewModelTypeFullName(typeof(SelectElementOrActivityFromProjectsProjectViewModel)
            .FullName);
      }

      public override IEnumerable<ViewModel> ProcessSelection(CreateValueStreamsDialogPortfolioViewModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
      {
         // Both an empty selection and the normal path return null, so the caller gets nothing
         // back. The work is done through the side effects on contextViewModel.
         if (!dialogModel.SelectedElements.Any())
            return null;

         foreach (var vm in dialogModel.SelectedElements)
         {
            // Each selected element's entity id seeds a new value stream, and the element's name
            // is copied to both the stream and its project.
            var valueStreamViewModel = contextViewModel.CreateItemInContainedValueStreams(vm.EntityId);
            valueStreamViewModel.Name = vm.TryGetName();
            valueStreamViewModel.ValueStreamProject.Name = vm.TryGetName();

            // The stereotype fields are read by reflection by property name. If the element has no
            // such property, or its value has another type, the result is null or default.
            valueStreamViewModel.ValueStreamProject.StereoTypeId = GetPropertyValueOrDefault<EntityId>(vm, "StereoTypeId");
            valueStreamViewModel.ValueStreamProject.StereoTypeName = GetPropertyValueOrDefault<string>(vm, "StereoTypeName");
            valueStreamViewModel.ValueStreamProject.StereoTypeHierarchy = GetPropertyValueOrDefault<string>(vm, "StereoTypeHierarchy");

            ViewModelCache.CacheViewModel(valueStreamViewModel);

            // Once a project is assigned again it leaves the removal queue. The OR branch in
            // CreateProjectNotInValueStreamFilters then no longer lets it through as a removed
            // project.
            contextViewModel.RemoveProjectFromRemovalQueue(vm.EntityId);
         }

         return null;
      }

      /// <summary>
      /// Yields six filters lazily. At the IElement context, every collection admits only projects
      /// or organizations. Child organizations and projects exclude templates. Then come the two
      /// not-in-value-stream filters, and finally the context view model's own entity id is
      /// excluded from Projects.
      /// </summary>
      protected override IEnumerable<Filter> GetFilters(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
      {
         //a) Entities with stereotype: All | IElement (include all projects and organizations)
         var projectOrOrganizationCondition = new CombinedCondition();
         // Both sub-conditions are joined with OR, so an element passes when it is a Project or an
         // Organization.
         projectOrOrganizationCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CombinationOperatorToPreviousCondition =  RiaFramework.RiaFilter.Operator.OR });
         projectOrOrganizationCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", CombinationOperatorToPreviousCondition =  RiaFramework.RiaFilter.Operator.OR });

         var ctxProjectFilter = new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = projectOrOrganizationCondition
         };
         yield return ctxProjectFilter;

         yield return new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
            CollectionName = "ChildOrganizations",
            Condition = new PredicateCondition { PredicateType = "IsTemplateOrganization", Negate = true }
         };
         yield return new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
            CollectionName = "Projects",
            Condition = new PredicateCondition { PredicateType = "IsTemplateProject", Negate = true }
         };

         foreach (var filter in CreateProjectNotInValueStreamFilters(contextViewModel))
         {
            yield return filter;
         }

         yield return new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
            CollectionName = "Projects",
            Condition = new PredicateCondition
            {
               PredicateType = "ElementHasIdIn",
               Param = string.Join("|", contextViewModel.EntityId.Id),
               Negate = true
            }
         };
      }

      private IEnumerable<Filter> CreateProjectNotInValueStreamFilters(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
      {
         // Collects the project ids of value streams already in this dialog, skipping streams with
         // no project or no project id. The query runs only when string.Join enumerates it.
         // Example: streams whose projects have ids A and B give Param "A|B", so the negated
         // ElementHasIdIn hides A and B from Projects.
         IEnumerable<string> newValueStreamsIds =
            contextViewModel.ContainedValueStreams
               .Where(vs => vs.ValueStreamProject != null && vs.ValueStreamProject.EntityId != null)
               .Select(vs => vs.ValueStreamProject.EntityId.Id);

         yield return new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
            CollectionName = "Projects",
            Condition = new PredicateCondition
            {
               PredicateType = "ElementHasIdIn",
               Param = string.Join("|", newValueStreamsIds),
               Negate = true
            }
         };

         // projects in removal queue are in already ValueStream and are excluded everywhere but in this dialog
         var notInValueStreamCondition = new CombinedCondition();
         // A project passes if it is in no value stream, or if its id is in the removal queue.
         // Example: project P was removed in this dialog, so it is still in a value stream but is
         // queued, and the OR branch lets it back into the browser.
         notInValueStreamCondition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "ProjectIsInValueStream",
            Negate = true
         });
         notInValueStreamCondition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "ElementHasIdIn",
            Param = string.Join("|", contextViewModel.ProjectsQueuedForRemoval.Select(entityId => entityId.Id)),
            CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR
         });

         yield return new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
            CollectionName = "Projects",
            Condition = notInValueStreamCondition
         };
      }

      /// <summary>
      /// Looks up a public instance property by name on the runtime type and returns default(T)
      /// when it is absent. A null value also gives default(T), because value is T is false for
      /// null.
      /// </summary>
      private T GetPropertyValueOrDefault<T>(object obj, string propertyName)
      {
         PropertyInfo targetPropertyInfo = obj.GetType().GetProperty(propertyName);

         if (targetPropertyInfo == null) return default(T);

         object value = targetPropertyInfo.GetValue(obj, null);

         if (value is T)
            return (T)value;

         return default(T);
      }

      /// <summary>
      /// Same availability rule as the add command, based on this class's CommandCreatingTypes
      /// attribute.
      /// </summary>
      public override bool CanExecute(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
      {
         return contextViewModel != null &&
                ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute
                                                                                             .GetFromObject(this));
      }
   }
}
