/*
 * Opens the print dialog for a block diagram window with only read access. It builds a
 * PrintDiagramDialogModel bound to the window, calls InitNew, copies the printer configuration
 * into it from the export service, then shows it.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[CommandPosition( 500 )]
[CommandRequiredAccessRight( RiaFramework.RiaAccessScopes.AccessKind.Read )]
public class BlockDiagramWindowPrintCommand : ViewModelCommand<BlockDiagramWindowModel>
{

    public override void Execute( BlockDiagramWindowModel contextViewModel, object contextView )
    {
        var diagramParametersModel = new PrintDiagramDialogModel { DiagramViewModel = contextViewModel };
        diagramParametersModel.InitNew();

        DiagramService.Export.CopyPrinterConfigurationToDialogModel( diagramParametersModel );

        // The dialog's result is not used here.
        ViewModelService.ViewService.ShowDialog( diagramParametersModel, contextView );
    }
}
