/*
 * Moves the ReqIF export dialog from the exchange step to the element selection step. If a
 * selection view already exists and was built for the currently selected exchange, the dialog is
 * told to show the selection step with no new view. Otherwise a new selection view is queried from
 * the ReqIF service using the two filters from GetFilters. The chosen mapping's id and name are
 * then copied into the shared export data, the view's filters are registered on the parent dialog,
 * and the view is shown. A wait cursor is held for the whole step and reset in the finally block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
      [CommandPosition(200)]
      [CommandRequiredAccessRight(AccessKind.Read)]
   public class ReqIfExportDialogExchangeViewContinueCommand : ProceedToNextViewCmd<ReqIfExportDialogExchangeViewModel, ReqIfExportDialogSelectElementsViewModel>
   {
      public override void Execute(ReqIfExportDialogExchangeViewModel contextViewModel, object contextView)
      {
         try
         {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ReqIfExportDialogExchangeViewModel));
            ReqIfExportDialogModel exportView = (ReqIfExportDialogModel)contextViewModel.ParentViewModel;
            // The view is reused only when it exists and its LastReqIfExchange equals the current
            // selection. Choosing a different exchange, or opening this step for the first time,
            // builds a new view.
            if(exportView.SelectElementsView != null && exportView.SelectElementsView.LastReqIfExchange == contextViewModel.SelectedReqIfExchange)
            {
               // No new view is queried here, so the existing selection view is not rebuilt. The
               // early return still passes through the finally block, so the cursor is reset.
               exportView.ShowSelectElementsView(null);
               return;
            }
            ReqIfExportDialogSelectElementsViewModel selectElementsView = this.QuerySelectElementsView(contextViewModel, this.GetFilters());
            // These flags are set before the view is shown. LastReqIfExchange is what the reuse
            // check above compares on the next Continue.
            selectElementsView.HasNavigatedBack = false;
            selectElementsView.LastReqIfExchange = contextViewModel.SelectedReqIfExchange;
            selectElementsView.MarkLockedElements = true;
            // With no mapping selected, the id is cleared to null and the name to an empty string.
            // Values from an earlier pass therefore do not carry over.
            if(contextViewModel.SelectedMapping != null)
            {
               contextViewModel.ReqIfFileExportDataView.SelectedMappingId = contextViewModel.SelectedMapping.EntityId;
               contextViewModel.ReqIfFileExportDataView.NewMappingName = contextViewModel.SelectedMapping.Name;
            }
            else
            {
               contextViewModel.ReqIfFileExportDataView.SelectedMappingId = null;
               contextViewModel.ReqIfFileExportDataView.NewMappingName = string.Empty;
            }
            // Each filter the service attached to the new view is also added to the parent dialog,
            // one call per filter.
            foreach (Filter filter in selectElementsView.Filter)
            {
               exportView.AddFilter(filter);
            }
            exportView.ShowSelectElementsView(selectElementsView);
         }
         finally
         {
            // This runs on normal completion, on the early return and on an exception, so the wait
            // cursor set above is always released.
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

   /// <summary>
   /// Returns two filters in a fixed order: the element-type filter first, then the package filter.
   /// The package filter uses a single predicate whose parameter is a comma-separated list of three
   /// stereotype names.
   /// </summary>
   private IEnumerable<Filter> GetFilters()
   {
      Filter filter = new Filter();
      filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
      filter.CollectionName = "Packages";
      filter.Condition = new PredicateCondition
      {
         PredicateType = "AnyElementInHierarchyNotInPatternHasStereotypeIn",
         Param = "Requirement,Specification,RelationGroup"
      };

      Filter filter2 = new Filter();
      filter2.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      filter2.CollectionName = "*";
      // The first subcondition has no combination operator, and each later one is ORed to the one
      // before it. An element therefore passes if it is any of the four listed types.
      CombinedCondition combinedCondition = new CombinedCondition();
      combinedCondition.AddSubCondition(new PredicateCondition
      {
         PredicateType = "IsOfType",
         Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
      });
      combinedCondition.AddSubCondition(new PredicateCondition
      {
         PredicateType = "IsOfType",
         Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
         CombinationOperatorToPreviousCondition = Operator.OR
      });
      combinedCondition.AddSubCondition(new PredicateCondition
      {
         PredicateType = "IsOfType",
         Param = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification",
         CombinationOperatorToPreviousCondition = Operator.OR
      });
      combinedCondition.AddSubCondition(new PredicateCondition
      {
         PredicateType = "IsOfType",
         Param = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup",
         CombinationOperatorToPreviousCondition = Operator.OR
      });
      filter2.Condition = combinedCondition;
      return new Filter[]
      {
         filter2,
         filter
      };
   }

   /// <summary>
   /// Runs the service operation synchronously (executeAsync false) with no view models to refresh.
   /// The export dialog view is passed as both context arguments. The cast throws
   /// InvalidCastException if the service returns a different view model type.
   /// </summary>
   private ReqIfExportDialogSelectElementsViewModel QuerySelectElementsView(ReqIfExportDialogExchangeViewModel contextViewModel, IEnumerable<Filter> filter)
   {
      bool executeAsync = false;
      IEnumerable<ViewModel> viewModelsToRefresh = Enumerable.Empty<ViewModel>();

      ReqIfExportDialogSelectElementsViewModel result = (ReqIfExportDialogSelectElementsViewModel)ViewModelService.ExecuteOperation(
          "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService",
          "QueryReqIfExportSelectElementsView",
          contextViewModel, contextViewModel,
          filter,
          viewModelsToRefresh,
          executeAsync,
          null);

      // Hands the exchange view's export data to the new selection view. Execute fills in the
      // mapping id and name on this data after this call returns.
      result.ReqIfFileExportDataView = contextViewModel.ReqIfFileExportDataView;

      return result;
   }
   }
}
