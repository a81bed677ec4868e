/*
 * Opens the print dialog for an internal block diagram window with only read access. It binds a
 * new PrintDiagramDialogModel to the window, initializes it and copies the printer configuration
 * in from the export service. Then it shows the dialog.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[CommandPosition( 500 )]
[CommandRequiredAccessRight( RiaFramework.RiaAccessScopes.AccessKind.Read )]
public class InternalBlockDiagramWindowPrintCommand : ViewModelCommand<InternalBlockDiagramWindowModel>
{

    public override void Execute( InternalBlockDiagramWindowModel contextViewModel, object contextView )
    {
        var diagramParametersModel = new PrintDiagramDialogModel { DiagramViewModel = contextViewModel };
        diagramParametersModel.InitNew();

        DiagramService.Export.CopyPrinterConfigurationToDialogModel( diagramParametersModel );

        // The dialog's result is not used.
        ViewModelService.ViewService.ShowDialog( diagramParametersModel, contextView );
    }
}
