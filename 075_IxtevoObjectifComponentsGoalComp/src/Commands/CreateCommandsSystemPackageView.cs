/*
 * Package-level create commands for the goal component. Two of them open a creation dialog for a
 * new SystemContextElement or SystemContextRule. The other two let the user pick an existing
 * GoalDiagram or SystemContextDiagram in a browser dialog and store a reference to it. All four
 * are tied to IPackage entities and ordered by CommandPosition from 1200 to 1500. In the reference
 * commands, InitDialog builds the browser dialog through a service operation with a pair of
 * filters, and InsertDialogModel turns the chosen diagram into a reference view model owned by the
 * inherited DevianceContextEntityId.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
   #region Create contained element SystemContextElement


   /// <summary>
   /// Creates a SystemContextElement inside a package through SystemContextElementDialogModel;
   /// position 1200 places it before the rule command at 1300.
   /// </summary>
   [CommandPosition(1200)]
   [GenericeCommandForEntityType(typeof (IPackage))]
   [CommandCreatingTypes(GoalEntityWrapper.SystemContextElement.FullName)]
   public class SystemPackageViewGoalGenericCommandsCreateSystemContextElementCommand :
      GenericCreateViewWithDialogCmd<SystemContextElementDialogModel>, IGenericConfigurableCommand
   {
      /// <summary>
      /// nameof yields only the short identifier, here "SystemContextElement", whereas the
      /// attribute and the access check use the full type name; the redirection lookup receives
      /// this short form.
      /// </summary>
      private const string contextStereoTypeName = nameof(GoalEntityWrapper.SystemContextElement);

      public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed,
         out IViewModelCommand redirectionCommand)
      {
         // Redirection is resolved against DevianceContextEntityId rather than the context's own
         // EntityId, together with the short stereotype name and the modifier-key state.
         return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId,
            contextStereoTypeName, areModifierKeysPressed, out redirectionCommand);
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel,
         SystemContextElementDialogModel inputViewModel)
      {               
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override bool CanExecute(ViewModel contextViewModel)
      {
         // The ?. operator makes a null context and a context without an entity id both return
         // false here, so the later checks can dereference EntityId.
         if (contextViewModel?.EntityId == null)
         {
            return false;
         }

         if (!contextViewModel.EntityId.HasCreateAccessKind())
         {
            return false;
         }

         // Final gate: the workspace menu decides, by the full type name, whether creating this
         // element type is allowed.
         return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
            GoalEntityWrapper.SystemContextElement.FullName);
      }

      public override bool IsAvailableOnReferencesControl => true;
   }

   #endregion

   #region Create contained element SystemContextRule


   /// <summary>
   /// Same three CanExecute gates and the same redirection as the SystemContextElement command,
   /// applied to SystemContextRule and its dialog model at position 1300.
   /// </summary>
   [CommandPosition(1300)]
   [GenericeCommandForEntityType(typeof (IPackage))]
   [CommandCreatingTypes(GoalEntityWrapper.SystemContextRule.FullName)]
   public class SystemPackageViewGoalGenericCommandsCreateSystemContextRuleCommand : GenericCreateViewWithDialogCmd<SystemContextRuleDialogModel>, IGenericConfigurableCommand
   {
      private const string contextStereoTypeName = nameof(GoalEntityWrapper.SystemContextRule);

      public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed,
         out IViewModelCommand redirectionCommand)
      {
         return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId,
            contextStereoTypeName, areModifierKeysPressed, out redirectionCommand);
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel,
         SystemContextRuleDialogModel inputViewModel)
      {               
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override bool CanExecute(ViewModel contextViewModel)
      {
         if (contextViewModel?.EntityId == null)
         {
            return false;
         }

         if (!contextViewModel.EntityId.HasCreateAccessKind())
         {
            return false;
         }

         return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
            GoalEntityWrapper.SystemContextRule.FullName);
      }

      public override bool IsAvailableOnReferencesControl => true;
   }

   #endregion

   #region CreateGoalDiagramReference

   /// <summary>
   /// Lets the user pick an existing GoalDiagram and creates a GoalDiagramReference to it; unlike
   /// the two commands above, it does not implement IGenericConfigurableCommand and overrides
   /// neither CanExecute nor redirection.
   /// </summary>
   [CommandPosition(1400)]
   [GenericeCommandForEntityType(typeof (IPackage))]
   [CommandCreatingTypes(GoalEntityWrapper.GoalDiagramReference.FullName)]
   public class
      SystemPackageViewGoalGenericCommandsCreateGoalDiagramReferenceCommand : GenericCreateViewWithDialogCmd<
         SelectElementDialogModel>
   {
      /// <summary>
      /// Service and operation identifiers handed to ViewModelService.ExecuteOperation in
      /// InitDialog to build the browser dialog.
      /// </summary>
      protected string BrowserServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
      protected string QueryBrowserOperationId => "QueryBrowser";

      protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      } 

      public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
      {
         // Passed as the operation's selected-packages argument; it starts empty and nothing is
         // added to it.
         var selectedPackages = new List<ViewModel>();
         var filters = GetFilters().ToList();

         // The cast requires the QueryBrowser operation to return a SelectElementDialogModel; a
         // result of another type throws InvalidCastException here.
         var inputViewModel =
            (SelectElementDialogModel)ViewModelService.ExecuteOperation(BrowserServiceId,
               QueryBrowserOperationId, contextViewModel, contextViewModel, filters, selectedPackages);

         // GoalDiagramViewModel is registered as the valid selection type, and resetting the
         // dialog is turned off.
         inputViewModel.AddValidViewModelType(typeof(GoalDiagramViewModel));
         inputViewModel.IsResetDisabled = true;

         return inputViewModel;
      }

      public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel,
         bool executeAsync)
      {
         // Without a deviance context entity there is no owner for the reference, so nothing is
         // created.
         if (DevianceContextEntityId == null)
         {
            return;
         }

         // A selection that is not a GoalDiagramViewModel ends here without creating anything;
         // this includes a package, which the element filter also admits, and no selection at all.
         if (!(dialogModel.SelectedElement is GoalDiagramViewModel goalDiagramViewModel))
         {
            return;
         }

         // The reference is initialised under DevianceContextEntityId and points to the chosen
         // diagram by its EntityId before it is inserted and queried back.
         var goalDiagramReference = new GoalDiagramReferenceViewModel();
         goalDiagramReference.InitNew(DevianceContextEntityId);
         goalDiagramReference.GoalDiagramId = goalDiagramViewModel.EntityId;
         ViewModelService.InsertViewModelAndQueryResult<GoalDiagramReferenceViewModel>(goalDiagramReference);
      }

      /// <summary>
      /// Builds two filters for the browser. The first runs over every element collection ("*") and
      /// keeps packages or GoalDiagrams. The second runs over package collections and keeps a
      /// package only if something in its hierarchy carries the GoalDiagram stereotype.
      /// </summary>
      private static IEnumerable<Filter> GetFilters()
      {
         var filters = new List<Filter>();
         var elementFilter = new Filter()
         {
            ContextType = typeof (IElement).FullName,
            CollectionName = "*",
         };
         var elementFilterCondition = new CombinedCondition();
         elementFilterCondition.AddSubCondition(new PredicateCondition()
         {
            PredicateType = "IsOfType",
            Param = typeof (IPackage).FullName,
         });
         // OR joins this condition to the package test, so an element passes as either a package
         // or a GoalDiagram; the first sub-condition sets no operator.
         elementFilterCondition.AddSubCondition(new PredicateCondition()
         {
            PredicateType = "IsOfType",
            Param = GoalEntityWrapper.GoalDiagram.FullName,
            CombinationOperatorToPreviousCondition = Operator.OR
         });
         elementFilter.Condition = elementFilterCondition;

         // The stereotype here is matched by the short name from nameof, while the IsOfType tests
         // above use full type names.
         var packageFilter = new Filter()
         {
            ContextType = typeof (IPackage).FullName,
            CollectionName = "Packages",
            Condition = new PredicateCondition()
            {
               PredicateType = "AnyElementInHierarchyHasStereotype",
               Param = nameof(GoalEntityWrapper.GoalDiagram),
            },
         };

         filters.Add(elementFilter);
         filters.Add(packageFilter);
         return filters;
      }
   }

   #endregion

   #region CreateSystemContextDiagramReference

   /// <summary>
   /// Mirror of the GoalDiagramReference command for SystemContextDiagram. The browser admits
   /// packages and SystemContextDiagrams, only SystemContextDiagramViewModel is a valid selection,
   /// and the result is a SystemContextDiagramReference under DevianceContextEntityId.
   /// </summary>
   [CommandPosition(1500)]
   [GenericeCommandForEntityType(typeof (IPackage))]
   [CommandCreatingTypes(GoalEntityWrapper.SystemContextDiagramReference.FullName)]
   public class SystemPackageViewGoalGenericCommandsCreateSystemContextDiagramReferenceCommand :
      GenericCreateViewWithDialogCmd<SelectElementDialogModel>
   {
      protected string BrowserServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
      protected string QueryBrowserOperationId => "QueryBrowser";

      protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
      {
         var selectedPackages = new List<ViewModel>();
         var filters = GetFilters().ToList();

         var inputViewModel =
            (SelectElementDialogModel)ViewModelService.ExecuteOperation(BrowserServiceId,
               QueryBrowserOperationId, contextViewModel, contextViewModel, filters, selectedPackages);

         inputViewModel.AddValidViewModelType(typeof(SystemContextDiagramViewModel));
         inputViewModel.IsResetDisabled = true;

         return inputViewModel;
      }

      public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel,
         bool executeAsync)
      {
         if (DevianceContextEntityId == null)
         {
            return;
         }

         // Selections other than a SystemContextDiagramViewModel, including packages admitted by
         // the filter, end here without creating a reference.
         if (!(dialogModel.SelectedElement is SystemContextDiagramViewModel systemContextDiagram))
         {
            return;
         }

         var systemContextDiagramReference = new SystemContextDiagramReferenceViewModel();
         systemContextDiagramReference.InitNew(DevianceContextEntityId);
         systemContextDiagramReference.SystemContextDiagramId = systemContextDiagram.EntityId;
         ViewModelService.InsertViewModelAndQueryResult<SystemContextDiagramReferenceViewModel>(systemContextDiagramReference);
      }

      private static IEnumerable<Filter> GetFilters()
      {
         var filters = new List<Filter>();
         var elementFilter = new Filter()
         {
            ContextType = typeof (IElement).FullName,
            CollectionName = "*",
         };
         var elementFilterCondition = new CombinedCondition();
         elementFilterCondition.AddSubCondition(new PredicateCondition()
         {
            PredicateType = "IsOfType",
            Param = typeof (IPackage).FullName,
         });
         elementFilterCondition.AddSubCondition(new PredicateCondition()
         {
            PredicateType = "IsOfType",
            Param = GoalEntityWrapper.SystemContextDiagram.FullName,
            CombinationOperatorToPreviousCondition = Operator.OR
         });
         elementFilter.Condition = elementFilterCondition;

         var packageFilter = new Filter()
         {
            ContextType = typeof (IPackage).FullName,
            CollectionName = "Packages",
            Condition = new PredicateCondition()
            {
               PredicateType = "AnyElementInHierarchyHasStereotype",
               Param = nameof(GoalEntityWrapper.SystemContextDiagram),
            },
         };

         filters.Add(elementFilter);
         filters.Add(packageFilter);
         return filters;
      }
   }
   #endregion

}
