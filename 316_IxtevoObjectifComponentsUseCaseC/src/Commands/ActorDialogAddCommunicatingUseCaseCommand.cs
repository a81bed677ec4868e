/*
 * Lets the user pick use cases in a browser dialog and adds each one to the actor dialog's
 * communicating use cases. GetInputViewModel builds the browser query: it preloads the actor's
 * owner entity and its children, using the same SETTING_KEY that SaveSettings writes to after a
 * selection. GetFilters builds three filters that leave out use cases already listed, and packages
 * and patterns whose children already hold them. SetupDialog expands the preloaded entity and
 * accepts only UseCaseViewModel selections. ProcessSelection then copies the id, name, stereotype
 * and current state of each picked use case into a new row.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
   [CommandPosition(1000)]
   [CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
   public class ActorDialogAddCommunicatingUseCaseCommand : SelectFromDialogAndProcessCmd<ActorDialogModel, SelectElementsDialogModel>
   {
      /// <summary>
      /// Shared by GetInputViewModel (as EntityToPreloadSettingKey) and SaveSettings, so what is
      /// saved after one selection feeds the preload of the next dialog.
      /// </summary>
      public const string SETTING_KEY = "ActorDialogAddCommunicatingUseCaseSetting";

      /// <inheritdoc/>
      protected override string ModelServiceId
      { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }

      /// <inheritdoc/>
      protected override string OperationId
      { get { return "QueryBrowserForSelectElements"; } }

      /// <inheritdoc/>
      protected override Ixtevo.RiaFramework.RiaViewModel.ViewModel
         GetInputViewModel(ActorDialogModel contextViewModel)
      {
         // A fresh query model is initialised first, then aimed at the actor dialog's
         // OwnerEntityId as the entity to preload.
         var preloadedSettingModel = new QueryBrowserInfoModel();
         preloadedSettingModel.InitNew(null);
         preloadedSettingModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
         preloadedSettingModel.EntityToPreloadSettingKey = SETTING_KEY;

         //will also load children of the preloaded entity
         preloadedSettingModel.LoadPreloadedEntityChildren = true;

         return preloadedSettingModel;
      }

      /// <inheritdoc/>
      protected override IEnumerable<Filter> GetFilters(ActorDialogModel contextViewModel)
      {
         // Ids of the use cases already listed drive the exclusion filters: for ids A and B,
         // elementIdsString is "A|B" and useCaseReuseFilter is "UseCase?A|B". With no
         // communicating use cases, the join gives an empty string and the parameter becomes
         // "UseCase?".
         var elementIds = contextViewModel.CommunicatingUseCases
            .Select(view => view.UseCaseId.Id).ToList();

         var elementIdsString = string.Join("|", elementIds);
         var useCaseReuseFilter = string.Format("{0}?{1}", "UseCase", elementIdsString);

         #region filter 1
         // Package filter: a UseCase stereotype somewhere in the hierarchy, AND NOT the
         // children-contain-all-ids check with the "UseCase?..." parameter, so packages already
         // covered by the listed use cases are left out.
         var filter1Condition = new CombinedCondition();
         filter1Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "AnyElementInHierarchyHasStereotype",
            Param = "UseCase"
         });
         filter1Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "ElementChildrenContainsAllIdsIn",
            Param = useCaseReuseFilter,
            CombinationOperatorToPreviousCondition = Operator.AND,
            Negate = true // Already reused
         });

         var filter1 = new Filter()
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", //only for packages
            CollectionName = "*", //independent of collection
            Condition = filter1Condition
         };
         #endregion

         // Pattern filter, built the same way as the package filter but with Pattern as its
         // context type.
         var filter2 = GetPatternUseCaseFilter(useCaseReuseFilter);

         #region filter 3
         // Predicates in order are: IsOfType IPackage, OR IsOfType Pattern, AND in the owner's
         // pattern hierarchy, OR IsOfType IUseCase, AND NOT id in the listed ids.
         // CombinedCondition decides how these operators group.
         var filter3Condition = new CombinedCondition();
         filter3Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
         });
         filter3Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
            CombinationOperatorToPreviousCondition = Operator.OR
         });
         filter3Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsElementInPatternHierarchy",
            Param = contextViewModel.OwnerEntityId.Id,
            CombinationOperatorToPreviousCondition = Operator.AND,
            Negate = false
         });
         filter3Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase",
            CombinationOperatorToPreviousCondition = Operator.OR  //UseCase as sub element
         });
         // The bare "A|B" id list is used here without the "UseCase?" prefix, so use cases already
         // in CommunicatingUseCases are hidden themselves.
         filter3Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "ElementHasIdIn",
            Param = elementIdsString,
            CombinationOperatorToPreviousCondition = Operator.AND,
            Negate = true // Already reused
         });

         var filter3 = new Filter()
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*", //independent of collection
            Condition = filter3Condition
         };
         #endregion

         // The general IElement filter is placed before the package and pattern filters.
         return new List<Filter> { filter3, filter1, filter2 };
      }

      /// <inheritdoc/>
      protected override void
         SetupDialog(ActorDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
      {
         // The browser is expanded only when the dialog resolved a preloaded entity.
         if (dialogModel.PreloadedEntityId != null)
         {
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
         }
         // UseCaseViewModel is the only type registered as valid, so other elements in the browser
         // cannot be taken as the result.
         dialogModel.AddValidViewModelType(typeof(UseCaseViewModel));
      }

      /// <inheritdoc/>
      public override IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel>
         ProcessSelection(ActorDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
      {
         // On an empty selection nothing is added and no setting is saved. The method returns null
         // on every path.
         if (!dialogModel.SelectedElements.Any())
            return null;

         // OfType drops any selected element that is not a UseCaseViewModel. The query is lazy and
         // is enumerated again at the FirstOrDefault below.
         var selectedViewModels = dialogModel.SelectedElements.OfType<UseCaseViewModel>();

         foreach (var selectedViewModel in selectedViewModels)
         {
            var model = selectedViewModel;
            // Each selected use case gets a new row, which the following lines fill from the
            // selected view model.
            var newInputViewModel = contextViewModel.CreateItemInCommunicatingUseCases(true);

            newInputViewModel.UseCaseId = model.EntityId;
            newInputViewModel.SetStereoType(model.StereoTypeId, model.StereoTypeName);
            newInputViewModel.UseCaseName = model.Name;
            newInputViewModel.StereoTypeHierarchy = model.StereoTypeHierarchy;

            // State fields are set only if the use case has a current state id and that id
            // matches, ignoring version, a state among the active context's available state
            // machines. Otherwise the row's state fields are left unset.
            if (model.CurrentElementStateView != null &&
                model.CurrentElementStateView.CurrentStateId != null)
            {
               var currentState = WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext()
                  .Cast<AvailableStateMachineViewModel>()
                  .SelectMany(cur => cur.States).FirstOrDefault(state => model.CurrentElementStateView.CurrentStateId.EqualsIgnoreVersion(state.EntityId));

               if (currentState != null)
               {
                  newInputViewModel.CurrentStateIcon = currentState.Icon;
                  newInputViewModel.CurrentStateName = currentState.Name;
                  newInputViewModel.CurrentStateId = currentState.EntityId;
               }
            }
         }

         // FirstOrDefault gives the first use case in selection order, or null when no
         // UseCaseViewModel was selected.
         var lastSelectedViewModel = selectedViewModels.FirstOrDefault();

         SaveSettings(lastSelectedViewModel);

         return null;
      }

      /// <summary>
      /// Nothing is saved for a null view model or one without a ParentViewModel.
      /// </summary>
      private void SaveSettings(Ixtevo.RiaFramework.RiaViewModel.ViewModel selectedViewModel)
      {
         if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
         {
            SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
         }
      }

      /// <summary>
      /// The caller passes the same "UseCase?..." parameter that the package filter uses.
      /// </summary>
      private Filter GetPatternUseCaseFilter(string parameterElementChildrenContainsAllIdsIn)
      {
         var filter2Condition = new CombinedCondition();
         filter2Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "AnyElementInHierarchyHasStereotype",
            Param = "UseCase",
            CombinationOperatorToPreviousCondition = Operator.OR,
            Negate = false
         });
         filter2Condition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "ElementChildrenContainsAllIdsIn",
            Param = parameterElementChildrenContainsAllIdsIn,
            CombinationOperatorToPreviousCondition = Operator.AND,
            Negate = true // Already used
         });

         var filter2 = new Filter()
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
            CollectionName = "*", //independent of collection
            Condition = filter2Condition
         };

         return filter2;
      }

      /// <summary>
      /// Forwards to the base overload with true as its extra argument.
      /// </summary>
      public override SelectElementsDialogModel QueryDialog(ActorDialogModel contextViewModel)
      {
         return base.QueryDialog(contextViewModel, true);
      }
   }
}
