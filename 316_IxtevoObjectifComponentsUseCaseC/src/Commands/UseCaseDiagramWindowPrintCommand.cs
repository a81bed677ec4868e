/*
 * Opens the print dialog for the current use case diagram window, a command listed at position 400
 * that needs only read access.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Prints current diagram.
    /// </summary>
    [CommandPositionAttribute(400)]
    [CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class UseCaseDiagramWindowPrintCommand : ViewModelCommand<UseCaseDiagramWindowModel>
    {
        /// <summary>Executes the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(UseCaseDiagramWindowModel contextViewModel, object contextView)
        {
            PrintDiagramDialogModel diagramPrintVm = new PrintDiagramDialogModel();
            // The diagram is assigned before InitNew runs.
            diagramPrintVm.DiagramViewModel = contextViewModel;
            diagramPrintVm.InitNew(null);
            // Copies the printer configuration held by the diagram export service into the dialog
            // model after initialisation, before the dialog is shown with the context view.
            Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services.DiagramService.Export.CopyPrinterConfigurationToDialogModel(diagramPrintVm);

            (ViewModelService.ViewService).ShowDialog(diagramPrintVm, contextView);
        }
    }
}
