/*
 * Opens a print dialog for the goal diagram window. The dialog model is bound to the window's
 * diagram, initialised, filled with the stored printer configuration and then shown as a dialog
 * over the calling view.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// This command prints the Goal diagram window.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GoalDiagramWindowPrintCommand : ViewModelCommand<GoalDiagramWindowModel>
    {
        /// <inheritdoc />
        public override void Execute(GoalDiagramWindowModel contextViewModel, object contextView)
        {
            // The window model itself serves as the diagram the dialog will print.
            PrintDiagramDialogModel printDialog = new ()
            {
                DiagramViewModel = contextViewModel
            };

            printDialog.InitNew();
            // Copying the printer configuration is the last step before the dialog is shown, so
            // the dialog opens holding these settings.
            DiagramService.Export.CopyPrinterConfigurationToDialogModel(printDialog);
            ViewModelService.ViewService.ShowDialog(printDialog, contextView);
        }
    }
}
