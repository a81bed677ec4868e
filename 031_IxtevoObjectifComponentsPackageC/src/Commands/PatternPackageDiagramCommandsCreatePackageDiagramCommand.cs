/*
 * Creates a package diagram in the pattern context named by its attribute and can open it
 * afterwards. InitDialog builds the dialog model, and on confirm that model is removed from the
 * factory and the diagram is inserted and queried back. If CanProceed, which returns the dialog's
 * OpenDiagram flag, is true, the window model is queried at depth 1 and opened in the document
 * content host. Cancelling calls OnCancelDialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandContextAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
   [CommandPositionAttribute(100)]
   public class PatternPackageDiagramCommandsCreatePackageDiagramCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.CreateViewWithDialogAndProceedCmd<ViewModel, PackageDiagramDialogModel, PackageDiagramViewModel, PackageDiagramWindowModel> {
      /// <summary>
      /// The base receives "AdditionalChildren" as its argument.
      /// </summary>
      public PatternPackageDiagramCommandsCreatePackageDiagramCommand() : base("AdditionalChildren") {

      }

      public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
         // Redirection is checked against the context's entity id, with "PackageDiagram" passed as
         // the type to be created.
         return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, contextViewModel.EntityId, "PackageDiagram", areModifierKeysPressed, out redirectionCommand);
      }

      public override void Execute(ViewModel contextViewModel, object contextView) {
         PackageDiagramDialogModel viewModelToShow = this.InitDialog(contextViewModel);
         // A null dialog model ends the command with nothing shown.
         if(viewModelToShow == null) {
            return;
         }
         if(ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView)) {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            // The confirmed dialog model is the input for the insert, at query depth 0.
            PackageDiagramViewModel viewModelToProceed = ViewModelService.InsertViewModelAndQueryResult<PackageDiagramViewModel>(viewModelToShow, 0);
            // If the insert yields no diagram view model, nothing is opened. Otherwise CanProceed
            // decides whether to open it.
            if(viewModelToProceed != null && this.CanProceed(contextViewModel, viewModelToShow, viewModelToProceed)) {
               // The window model is queried from the newly created diagram, not from the context.
               PackageDiagramWindowModel proceedingViewModel = ViewModelService.QueryViewModel<PackageDiagramWindowModel>(viewModelToProceed, 1);
               this.ShowViewToProceed(proceedingViewModel);
            }
         } else {
            // On cancel the dialog model goes to OnCancelDialog instead of being removed here.
            OnCancelDialog(viewModelToShow);
         }
      }

      protected override void ShowViewToProceed(PackageDiagramWindowModel viewModelToProceed) {
         // A null window model is ignored, so nothing opens.
         if(viewModelToProceed != null) {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
         }
      }


      public override bool CanProceed(ViewModel contextViewModel, PackageDiagramDialogModel dialogModel, PackageDiagramViewModel createdViewModel) {
         // Only the dialog's OpenDiagram flag decides this. For example, with false the diagram is
         // created but no window opens.
         return dialogModel.OpenDiagram;
      }

   }
}
