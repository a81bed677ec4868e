/*
 * Creates a GoalDiagram under a pattern and can open it straight away. Execute builds the dialog,
 * shows it modally and inserts the result on confirmation. When the dialog's OpenDiagram flag is
 * set, it loads the diagram's window model and opens it in the document area. The collection name
 * AdditionalChildren goes to the base command, and redirection is checked with the pattern's own
 * EntityId and the stereotype name GoalDiagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
   /// <summary>
   /// Create command for GoalDiagram.  
   /// </summary>
   
   [CommandContext(typeof(Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel))]
   [CommandPosition(100)]
   public class PatternGoalDiagramCommandsCreateGoalDiagramCommand : CreateViewWithDialogAndProceedCmd<ViewModel, GoalDiagramDialogModel, GoalDiagramViewModel, GoalDiagramWindowModel>
   {
      public PatternGoalDiagramCommandsCreateGoalDiagramCommand()
         : base("AdditionalChildren")
      {
      }

      public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed,
         out IViewModelCommand redirectionCommand)
      {
         return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "GoalDiagram", areModifierKeysPressed, out redirectionCommand);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         var dialogModel = InitDialog(contextViewModel);
         // A null dialog from InitDialog aborts quietly, without calling OnCancelDialog.
         if (dialogModel == null)
         {
            return;
         }

         if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
         {
            // The dialog model is removed from the view-model factory before being passed to the
            // insert call, which returns the created GoalDiagramViewModel.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            var createdViewModel = ViewModelService.InsertViewModelAndQueryResult<GoalDiagramViewModel>(dialogModel);
            // If the insert yields null or OpenDiagram is false, the command ends after creation
            // without opening anything.
            if (createdViewModel != null && CanProceed(contextViewModel, dialogModel, createdViewModel))
            {
               // The window model is queried from the created diagram; a null result is absorbed
               // by ShowViewToProceed.
               var viewModelToProceed = ViewModelService.QueryViewModel<GoalDiagramWindowModel>(createdViewModel, 1);
               ShowViewToProceed(viewModelToProceed);
               return;
            }
         }
         else
         {
            // Only a declined dialog reaches OnCancelDialog.
            OnCancelDialog(dialogModel);
         }
      }

      protected override void ShowViewToProceed(GoalDiagramWindowModel viewModelToProceed)
      {
         if (viewModelToProceed != null)
         {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
         }
      }

      public override bool CanProceed(ViewModel contextViewModel, GoalDiagramDialogModel dialogModel,
                                      GoalDiagramViewModel createdViewModel)
      {
         return dialogModel.OpenDiagram;
      }
   }
}
