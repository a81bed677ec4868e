/*
 * Adds a reference to a process state machine diagram under a system package. The browser service
 * builds a dialog narrowed by a stereotype filter and a type filter, in which the user picks a
 * SystemProcessStateMachineViewModel. The first diagram of that state machine is then referenced
 * by a new ProcessStateMachineDiagramReferenceViewModel, inserted into the context's
 * AdditionalChildren. Choosing an element that is not a state machine, or a machine with no
 * diagrams, throws instead of inserting.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
   [CommandPosition(300)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   [CommandCreatingTypes("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference")]
   public class SystemPackageViewProcessStateMachineCommandsCreateProcessStateMachineDiagramReferenceCommand : ViewModelCommand<ViewModel>
   {
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         List<ViewModel> inParams = new List<ViewModel>();
         List<Filter> filters = new List<Filter> {
            GetStereotypeFilter(),
            GetTypeFilter()
         };

         // No input view models are passed; only the two filters shape what the browser lists.
         var selectBrowserDialog = (SelectElementDialogModel) ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserOperationId, contextViewModel, contextViewModel, filters, inParams);

         selectBrowserDialog.AddValidViewModelType(typeof(SystemProcessStateMachineViewModel));
         selectBrowserDialog.IsResetDisabled = true;

         if (ViewModelService.ViewService.ShowDialog(selectBrowserDialog, contextView))
         {
            // A confirmed dialog with nothing selected ends the command without changes.
            if (selectBrowserDialog.SelectedElement != null)
            {
               SystemProcessStateMachineViewModel stateMachineViewModel = selectBrowserDialog.SelectedElement as SystemProcessStateMachineViewModel;

               // Packages and diagrams can be listed by the type filter, but selecting one ends
               // here with an exception before anything is created.
               if (stateMachineViewModel == null)
               {
                  throw new Exception("Please select only state machines.");
               }

               ProcessStateMachineDiagramReferenceViewModel createdReference = new ProcessStateMachineDiagramReferenceViewModel();

               // The reference is initialized with the context's EntityId before the diagram
               // check, but it is inserted only after that check passes.
               createdReference.InitNew(contextViewModel.EntityId);

               if (stateMachineViewModel.StateMachineDiagrams.Count == 0)
               {
                  throw new Exception("The selected state machine does not contain a state machine diagram.");
               }

               // When the state machine has several diagrams, only its first one is referenced.
               createdReference.ProcessStateMachineDiagramId = stateMachineViewModel.StateMachineDiagrams.First().EntityId;
               ViewModelService.InsertViewModelAndQueryResult<ProcessStateMachineDiagramReferenceViewModel>(contextViewModel, createdReference, "AdditionalChildren");
            }

         }
      }

      /// <summary>
      /// Admits packages, state machines and ProcessStateMachineDiagram wrappers. The first
      /// sub-condition has no operator and the next two join with OR, so for example a package
      /// matches on the first test alone.
      /// </summary>
      private static Filter GetTypeFilter()
      {
         Filter filter = new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*"
         };

         CombinedCondition combinedCondition = new CombinedCondition();

         combinedCondition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
         });

         combinedCondition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine",
            CombinationOperatorToPreviousCondition = Operator.OR
         });

         combinedCondition.AddSubCondition(new PredicateCondition
         {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram",
            CombinationOperatorToPreviousCondition = Operator.OR
         }); 

         filter.Condition = combinedCondition;

         return filter;
      }

      /// <summary>
      /// Limits the Packages collection to packages whose hierarchy holds some element with the
      /// ProcessStateMachineDiagram stereotype.
      /// </summary>
      private static Filter GetStereotypeFilter()
      {
         Filter filter = new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            CollectionName = "Packages"
         };

         filter.Condition = new PredicateCondition
         {
            PredicateType = "AnyElementInHierarchyHasStereotype",
            Param = "ProcessStateMachineDiagram"
         };

         return filter;
      }

      /// <summary>
      /// Used with QueryBrowserOperationId in Execute to obtain the selection dialog from
      /// ExecuteOperation.
      /// </summary>
      protected string BrowserServiceId
      {
         get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
      }

      protected string QueryBrowserOperationId
      {
         get { return "QueryBrowser"; }
      }
   }
}
