/*
 * Opens the element browser dialog used to map a PowerPoint bookmark to a source element. The
 * browser is preloaded with the selected entity, or else the active project, or else the active
 * organization. It runs a browser service operation synchronously with filters that depend on the
 * bookmark kind. It then sets the dialog title and the accepted stereotypes, and expands the tree
 * to the chosen entity. Table bookmarks target query instances. Image bookmarks target customized
 * view types whose view data is one of three plan view data types.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using ViewModelService = Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using WorkspaceService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services{
  internal static class PowerPointBookmarkMappingCommandService{
    private static string QuerySelectContextElementDialogModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
    private static string QuerySelectContextElementDialogOperationId => "QueryBrowserForSelectElementOrActivityFromProjects";

    internal static SelectElementOrActivityFromProjectsDialogModel QuerySelectContextElementDialog(ViewModel contextViewModel, PowerPointBookmarkKind bookmarkKind, EntityId selectedContextEntityId){
      // The active project wins over the active organization. With neither, there is no workspace
      // context and nothing is expanded unless an entity was selected.
      EntityId workspaceContextEntityId = null;
      if(WorkspaceService.GetActiveProject() != null){
        workspaceContextEntityId = WorkspaceService.GetActiveProject().EntityId;
      }else if(WorkspaceService.GetActiveOrganization() != null){
        workspaceContextEntityId = WorkspaceService.GetActiveOrganization().EntityId;
      }

      var emptyActivityColumns = new List<ViewModel>();
      var queryBrowserInfoModel = new QueryBrowserInfoModel{
        PreLoadedEntityId = selectedContextEntityId ?? workspaceContextEntityId
      };
      
      queryBrowserInfoModel.InitNew(null);
      
      // Runs synchronously so the dialog model is returned directly. The result must be this
      // dialog type, because SetupDialog uses it right away.
      var selectElementOrActivityFromProjectsDialogModel = (SelectElementOrActivityFromProjectsDialogModel)ViewModelService.ExecuteOperation(
        modelServiceId : QuerySelectContextElementDialogModelServiceId,
        operationId : QuerySelectContextElementDialogOperationId,
        context : contextViewModel,
        inputViewModel : queryBrowserInfoModel,
        filter : GetFilters(contextViewModel, bookmarkKind),
        resultViewModels : emptyActivityColumns,
        executeAsync : false
      );

      SetupDialog(selectElementOrActivityFromProjectsDialogModel, bookmarkKind);

      // A selected entity is expanded on its own. Only the workspace-context fallback also expands
      // its children.
      if(selectedContextEntityId != null){
        BrowserService.ExpandSelectElementBrowser(selectElementOrActivityFromProjectsDialogModel, selectedContextEntityId);
      }else if(workspaceContextEntityId != null){
        BrowserService.ExpandSelectElementBrowserWithChildren(selectElementOrActivityFromProjectsDialogModel, workspaceContextEntityId);
      }
      
      return selectElementOrActivityFromProjectsDialogModel;
    }

    private static void SetupDialog(SelectElementOrActivityFromProjectsDialogModel dialogModel, PowerPointBookmarkKind bookmarkKind){
      dialogModel.DialogTitleLocalizationKey = "PowerPointGenerationDialog_SelectContextElementCaption";
      // For the None kind, AcceptedStereotypeHierarchies is left as the operation created it.
      if(bookmarkKind == PowerPointBookmarkKind.Table){
        dialogModel.AcceptedStereotypeHierarchies = new List<string>{
          "QueryInstance"
        };
      }else if(bookmarkKind == PowerPointBookmarkKind.Image){
        dialogModel.AcceptedStereotypeHierarchies = new List<string>{
          "CustomizedViewType"
        };
      }
    }

    private static IEnumerable<Filter> GetFilters(ViewModel contextViewModel, PowerPointBookmarkKind bookmarkKind){
      var filters = new List<Filter>();
      
      // Matches elements that are above or below the active context in the hierarchy, because the
      // two predicates are OR-combined.
      var parentProjectPredicate = new CombinedCondition();
      parentProjectPredicate.AddSubCondition(new PredicateCondition(){
        PredicateType = "IsParentOrInHierarchyOf",
        Param = WorkspaceService.GetActiveContextId().ToString(),
        CombinationOperatorToPreviousCondition = Operator.OR
      });
      parentProjectPredicate.AddSubCondition(new PredicateCondition(){
        PredicateType = "IsInChildHierarchyOf",
        Param = WorkspaceService.GetActiveContextId().ToString(),
        CombinationOperatorToPreviousCondition = Operator.OR
      });
      
      if(bookmarkKind == PowerPointBookmarkKind.None){
        filters.Add(new Filter{
          CollectionName = "*",
          ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
          Condition = parentProjectPredicate
        });
      }else{
        // Any kind other than None gets this filter, but only Table and Image add a stereotype
        // predicate next to the hierarchy condition.
        var generalFilter = new Filter{
          CollectionName = "*",
          ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"
        };

        var elementCondition = new CombinedCondition();
        elementCondition.AddSubCondition(parentProjectPredicate);
        if(bookmarkKind == PowerPointBookmarkKind.Table){
          elementCondition.AddSubCondition(new PredicateCondition(){
            PredicateType = "AnyElementInHierarchyHasStereotypeIn", 
            Param = "QueryInstance"
          });
        }else if(bookmarkKind == PowerPointBookmarkKind.Image){
          elementCondition.AddSubCondition(new PredicateCondition(){
            PredicateType = "AnyElementInHierarchyHasStereotypeIn", 
            Param = "CustomizedViewType"
          });
        }
        generalFilter.Condition = elementCondition;
        filters.Add(generalFilter);

        // Image bookmarks get a second filter on CustomizedViewType itself, which accepts any of
        // the three OR-combined plan view data types.
        if(bookmarkKind == PowerPointBookmarkKind.Image){
          var viewTypeFilter = new Filter{
            CollectionName = "*",
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType"
          };

          var viewTypeCondition = new CombinedCondition();
          viewTypeCondition.AddSubCondition(new PredicateCondition{
            PredicateType = "CustomizedViewTypeHasViewDataTypeOf", 
            Param = "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData",
            CombinationOperatorToPreviousCondition = Operator.OR
          });
          viewTypeCondition.AddSubCondition(new PredicateCondition{
            PredicateType = "CustomizedViewTypeHasViewDataTypeOf", 
            Param = "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData",
            CombinationOperatorToPreviousCondition = Operator.OR
          });
          viewTypeCondition.AddSubCondition(new PredicateCondition{
            PredicateType = "CustomizedViewTypeHasViewDataTypeOf", 
            Param = "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectPlanViewData",
            CombinationOperatorToPreviousCondition = Operator.OR
          });
          viewTypeFilter.Condition = viewTypeCondition;
          filters.Add(viewTypeFilter);
        }
      }
      
      return filters;
    }
  }
}
