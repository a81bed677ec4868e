/*
 * Lets the user pick a pattern or activity in a select-element dialog and sends it to the
 * ActivityDropService "CopyActivities" operation. QueryDialog asks the same service for a dialog
 * built from the two filters in GetFilters. It then runs SetupDialog to restrict the dialog's
 * element types and required access. Once the user confirms, the dialog-based Execute overload
 * checks the selected entity's type, adds a view model built from DevianceContextEntityId, and
 * runs the copy operation. GetInputViewModels applies the same Pattern/Activity type check. Only
 * the context view model is refreshed afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   #region ActivityCommandsDuplicateActivityCommand

   /// <summary>
   /// a generic command for duplicating activity like design patterns
   /// It shows a select element dialog. Then the selected pattern will
   /// be duplicated into the selected package and attached to the context
   /// activity.
   /// </summary>
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
   [CommandPosition(3200)]
   [CommandRequiredAccessRight(AccessKind.Read)]
   public class ActivityCommandsDuplicateActivityCommand : GenericExecuteWithDialogCmd<SelectElementOrActivityDialogModel>
   {
      /// <summary>
      /// The base command uses this service and operation pair, through ModelServiceId and
      /// OperationId, to run the copy.
      /// </summary>
      private const string ServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
      private const string ServiceOperationId = "CopyActivities";
      /// <summary>
      /// The dialog query goes to the same ActivityDropService but uses this separate operation id.
      /// </summary>
      protected string QuerySelectDialogOperationId => "QuerySelectTargetDialogForActivityDuplicate";

      protected override string ModelServiceId
      {
         get { return ServiceId; }
      }

      protected override string OperationId
      {
         get { return ServiceOperationId; }
      }

      /// <summary>
      /// Only the activity the command was invoked on is refreshed, not the dialog model or the
      /// copied element.
      /// </summary>
      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, SelectElementOrActivityDialogModel inputViewModel)
      {
         return new List<ViewModel> { contextViewModel };
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementOrActivityDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      /// <summary>
      /// Returns null without calling the service when the selection is not a Pattern or Activity
      /// entity. Otherwise returns whatever the copy operation returns.
      /// </summary>
      public override ViewModel Execute(ViewModel contextViewModel, SelectElementOrActivityDialogModel dialogModel, bool executeAsync)
      {
         // This runs before the type check, so the dialog model leaves the factory even when the
         // selection is rejected and null is returned.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

         // A missing SelectedElement or EntityId gives null here. Null matches neither type id, so
         // the method returns null.
         string entityTypeId = dialogModel.SelectedElement?.EntityId?.EntityTypeId;
          if (entityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
              && entityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
          {
              return null;
          }
         // This view model is passed in the view-model list next to the selected element. It is
         // initialised only with DevianceContextEntityId and no further data.
         var fileProduct = new SimpleElementViewModel();
         fileProduct.Init(DevianceContextEntityId, null);

         return ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
             dialogModel.SelectedElement, new List<ViewModel> { fileProduct },
             Enumerable.Empty<ViewModel>(), executeAsync);
      }

      /// <summary>
      /// Configures a freshly queried dialog. It is called from QueryDialog before the dialog is
      /// handed back.
      /// </summary>
      protected override void SetupDialog(ViewModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
      {
         if (dialogModel == null)
         {
            return;
         }

         // The user cannot reset the dialog's selection state.
         dialogModel.IsResetDisabled = true;

         // Access kind Write is required in the dialog, although the command itself only needs
         // Read on the context activity.
         dialogModel.SetRequiredAccessKind(AccessKind.Write, false);

         // Only core activity, pattern and pattern-activity view models count as valid selections.
         // These three calls add to the dialog's accepted types.
         dialogModel.AddValidViewModelTypeByFullName(
             "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel");
          dialogModel.AddValidViewModelTypeByFullName(
              "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel");
          dialogModel.AddValidViewModelTypeByFullName(
              "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel");

          // When the service preloaded an entity, the browser opens expanded to it. Otherwise the
          // tree keeps its default state.
          EntityId targetId = dialogModel.PreloadedEntityId;
          if (targetId != null)
           {
              BrowserService.ExpandSelectElementBrowser(dialogModel, targetId);
           }
      }

      /// <summary>
      /// Opens select element dialog with filters.
      /// </summary>
      public override SelectElementOrActivityDialogModel QueryDialog(ViewModel contextViewModel)
      {
         // Passes the context view model, DevianceContextEntityId and both filters to the query
         // operation. The cast yields null when the service returns anything other than a
         // SelectElementOrActivityDialogModel.
         var dialog = ViewModelService.ExecuteOperation(
             ModelServiceId, QuerySelectDialogOperationId,
             contextViewModel, this.DevianceContextEntityId, new List<ViewModel>(), GetFilters(), new List<ViewModel>())
                 as SelectElementOrActivityDialogModel;

         // A null dialog goes back to the caller without running setup.
         if (dialog == null) { return dialog; }

         // If SetupDialog throws, the dialog is disposed and the exception is rethrown, so the
         // caller never receives a partly configured dialog.
         try
         {
            SetupDialog(contextViewModel, dialog);

            return dialog;
         }
         catch
         {
            OnDisposeDialog(dialog);
            throw;
         }
      }

      /// <summary>
      /// Returns an empty list when nothing is selected or the selection is neither a Pattern nor
      /// an Activity. Otherwise the list holds the single selected element.
      /// </summary>
      protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
      {
         var result = new List<ViewModel>();
         if (dialogModel.SelectedElement?.EntityId == null) { return result; }
         string entityTypeId = dialogModel.SelectedElement.EntityId.EntityTypeId;
          if (entityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
              || entityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
          {
              result.Add(dialogModel.SelectedElement);
          }

          return result;
      }

      /// <summary>
      /// Returns the two filters in a fixed order: the package filter first, then the element
      /// filter.
      /// </summary>
      private IList<Filter> GetFilters()
      {
          // Applies to IElement in every collection. It starts from an IPackage type condition,
          // then ANDs in Pattern and Activity type conditions, each with the trailing flag set to
          // true.
          Filter packageFilter = new Filter
          {
              ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
              CollectionName = "*",
              Condition = new CombinedCondition()
                  .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
                  .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", Operator.AND, true)
                  .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", Operator.AND, true)
          };

          // Builds one combined condition from stereotype checks for Pattern, Activity and
          // Milestone plus an IsActivityReference sub-condition. All but the first are joined with
          // AND and the trailing flag true.
          Filter elementFilter = new Filter
          {
              ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
              CollectionName = "*",
              Condition = new CombinedCondition()
                  .AddAnyElementInHierarchyHasStereotypeCondition("Pattern", false)
                  .AddAnyElementInHierarchyHasStereotypeCondition("Activity", Operator.AND, true)
                      .AddHasStereoTypeOrSubStereoTypeByNameCondition("Milestone", Operator.AND, true)
                      .AddSubCondition("IsActivityReference", string.Empty, Operator.AND, true)
          };

          return new[] { packageFilter, elementFilter };
      }
   }

   #endregion
}
