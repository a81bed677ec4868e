/*
 * Opens the print dialog for a requirements diagram. It creates a dialog model bound to the
 * diagram, initializes it, and loads the printer configuration into it before showing it relative
 * to the calling view. The attribute asks for read access only.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(900)]
   [CommandRequiredAccessRight(AccessKind.Read)]
   public class RequirementsDiagramWindowPrintCommand : ViewModelCommand<RequirementsDiagramWindowModel>
   {
      public override void Execute(RequirementsDiagramWindowModel contextViewModel, object contextView)
      {
         var dialogModel = new PrintDiagramDialogModel
         {
            DiagramViewModel = contextViewModel
         };
         // InitNew runs after DiagramViewModel is set and before the printer configuration is
         // copied in, so the copied values are applied to an initialized model.
         dialogModel.InitNew();

         DiagramService.Export.CopyPrinterConfigurationToDialogModel(dialogModel);

         // The dialog is shown only after it holds both the diagram and the printer configuration.
         ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
      }
   }
}
