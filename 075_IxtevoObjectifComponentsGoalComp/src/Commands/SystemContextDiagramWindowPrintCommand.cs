/*
 * Opens a print dialog for the system context diagram window. The dialog model is bound to the
 * window's diagram, initialised, filled with the stored printer configuration and then shown as a
 * dialog over the calling view.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// This command prints the System Context diagram in the diagram window.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SystemContextDiagramWindowPrintCommand : ViewModelCommand<SystemContextDiagramWindowModel>
    {
        /// <inheritdoc />
        public override void Execute(SystemContextDiagramWindowModel contextViewModel, object contextView)
        {
            // The window model itself is the diagram the dialog will print.
            PrintDiagramDialogModel printDialog = new()
            {
                DiagramViewModel = contextViewModel
            };

            printDialog.InitNew();
            // The printer configuration is copied just before the dialog is shown, so the dialog
            // opens with these settings.
            DiagramService.Export.CopyPrinterConfigurationToDialogModel(printDialog);
            ViewModelService.ViewService.ShowDialog(printDialog, contextView);
        }
    }
}
