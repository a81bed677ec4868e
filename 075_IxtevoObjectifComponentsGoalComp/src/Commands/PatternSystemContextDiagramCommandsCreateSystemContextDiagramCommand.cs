/*
 * Creates a SystemContextDiagram under a pattern and can open it afterwards. Execute builds the
 * dialog through InitDialog and shows it modally. On confirmation it inserts the new diagram, and
 * if the dialog's OpenDiagram flag is set it queries the matching window model and opens it as a
 * document. The base command receives the collection name AdditionalChildren, and redirection is
 * checked with the pattern's own EntityId and the stereotype name SystemContextDiagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
   /// <summary>
   /// Create command for SystemContextDiagram.  
   /// </summary>
   
   [CommandContext(typeof(Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel))]
   [CommandPosition(100)]
   public class PatternSystemContextDiagramCommandsCreateSystemContextDiagramCommand : CreateViewWithDialogAndProceedCmd<ViewModel, SystemContextDiagramDialogModel, SystemContextDiagramViewModel, SystemContextDiagramWindowModel>
   {
      public PatternSystemContextDiagramCommandsCreateSystemContextDiagramCommand()
         : base("AdditionalChildren")
      {
      }

      public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed,
         out IViewModelCommand redirectionCommand)
      {
         return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "SystemContextDiagram", areModifierKeysPressed, out redirectionCommand);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         // When InitDialog returns null the command stops at once; OnCancelDialog is not called on
         // this path.
         var dialogModel = InitDialog(contextViewModel);
         if (dialogModel == null)
         {
            return;
         }

         if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
         {
            // The dialog model leaves the view-model factory first and is then handed to the
            // insert call, whose result is the created SystemContextDiagramViewModel.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            var createdViewModel = ViewModelService.InsertViewModelAndQueryResult<SystemContextDiagramViewModel>(dialogModel);
            // A null insert result or a cleared OpenDiagram flag ends the command after creation,
            // with no view opened.
            if (createdViewModel != null && CanProceed(contextViewModel, dialogModel, createdViewModel))
            {
               // The window model is queried from the created diagram; ShowViewToProceed ignores a
               // null result.
               var viewModelToProceed = ViewModelService.QueryViewModel<SystemContextDiagramWindowModel>(createdViewModel, 1);
               ShowViewToProceed(viewModelToProceed);
               return;
            }
         }
         else
         {
            // OnCancelDialog runs only when the user declines the dialog.
            OnCancelDialog(dialogModel);
         }
      }

      protected override void ShowViewToProceed(SystemContextDiagramWindowModel viewModelToProceed)
      {
         if (viewModelToProceed != null)
         {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
         }
      }

      public override bool CanProceed(ViewModel contextViewModel, SystemContextDiagramDialogModel dialogModel,
                                      SystemContextDiagramViewModel createdViewModel)
      {
         return dialogModel.OpenDiagram;
      }
   }
}
