/*
 * Prints a package diagram. It wraps the window model in a print dialog model, loads the stored
 * printer configuration into that model and shows it as a dialog over the calling view.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command to print the content of the package diagram.
    /// </summary>
    [CommandPosition(CommandPositionValues.Secondary_500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PackageDiagramWindowPrintCommand : ViewModelCommand<PackageDiagramWindowModel>
    {
        /// <inheritdoc />
        public override void Execute(PackageDiagramWindowModel contextViewModel, object contextView)
        {
            var printDialog = new PrintDiagramDialogModel { DiagramViewModel = contextViewModel };
            // InitNew runs before the printer configuration is copied in, so the copied settings
            // are applied to an already initialized dialog model.
            printDialog.InitNew();

            DiagramService.Export.CopyPrinterConfigurationToDialogModel(printDialog);

            // The dialog result is not checked here, so any printing is driven from the dialog
            // itself.
            ViewModelService.ViewService.ShowDialog(printDialog, contextView);
        }
    }
}
