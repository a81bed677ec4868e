/*
 * A write-access command that adds output ports to an activity from an element-selection dialog.
 * QueryDialog collects input view models, filters and view models to refresh, chooses an entity
 * context and runs the browser service operation to build the dialog. It then calls SetupDialog,
 * which expands the browser to a preloaded entity when one is set. If setup throws, the dialog is
 * disposed before the exception is rethrown. ProcessSelection passes the chosen elements to
 * ActivityWithPortsViewModelService.AddActivityPorts with false, the same flag GetInputViewModel
 * uses.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(400), CommandRequiredAccessRight(AccessKind.Write), IsSessionContextIndependent]
   public class ActivityWithPortsViewAddOutputActivityPortCommand : SelectFromDialogAndProcessCmd<ActivityWithPortsViewModel, SelectElementsDialogModel>
   {
      #region model interaction

      /// <summary>
      /// Together with OperationId, this names the browser service operation that QueryDialog runs.
      /// </summary>
      protected override String ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
      }

      protected override string OperationId
      {
         get { return "QueryBrowserForSelectElements"; }
      }

      /// <summary>
      /// Returns null, so no view models are handed back beyond what AddActivityPorts changes.
      /// </summary>
      public override IEnumerable<ViewModel> ProcessSelection(ActivityWithPortsViewModel contextViewModel, SelectElementsDialogModel dialogModel)
      {
         ActivityWithPortsViewModelService.AddActivityPorts(contextViewModel, dialogModel, false);
         return null;
      }

      #endregion

      #region View interaction

      public override void Execute(ActivityWithPortsViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      #endregion

      #region dialog setup

      protected override void SetupDialog(ActivityWithPortsViewModel contextViewModel, SelectElementsDialogModel dialogModel)
      {
         // Without a preloaded entity, the browser stays in its default state.
         if (dialogModel.PreloadedEntityId == null)
         {
            return;
         }

         CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
      }

      public override SelectElementsDialogModel QueryDialog(ActivityWithPortsViewModel contextViewModel)
      {
         IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
         IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters = GetFilters(contextViewModel);
         IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
         // Falls back to OwnerEntityId when the view model has no EntityId of its own.
         EntityId entityContext = contextViewModel.EntityId != null ? contextViewModel.EntityId : contextViewModel.OwnerEntityId;
         // This is a direct cast, so a result of any other type throws InvalidCastException
         // instead of giving null.
         SelectElementsDialogModel dialog = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                                                                                                          entityContext, inputViewModels, filters, viewModelsToRefresh, false);
         try
         {
            SetupDialog(contextViewModel, dialog);
            return dialog;
         }
         catch(Exception)
         {
            OnDisposeDialog(dialog);
            throw;
         }
      }

      protected override ViewModel GetInputViewModel(ActivityWithPortsViewModel contextViewModel)
      {
         // Passes false to match the output ports created in ProcessSelection; the service decides
         // which elements are offered.
         return ActivityWithPortsViewModelService.GetInputViewModelOfSelectionDialogForAddingOfActivityPorts(contextViewModel, false);
      }

      /// <summary>
      /// Filters come from the same service as the input view model, so the offered elements and
      /// their filtering stay consistent.
      /// </summary>
      protected override IEnumerable<RiaFramework.RiaFilter.Filter> GetFilters(ActivityWithPortsViewModel contextViewModel)
      {
         return ActivityWithPortsViewModelService.GetSelectionDialogFiltersForAddingOfActivityPorts(contextViewModel);
      }

      #endregion
   }
}
