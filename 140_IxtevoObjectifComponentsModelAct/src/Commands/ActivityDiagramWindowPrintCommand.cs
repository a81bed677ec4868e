/*
 * Prints an activity diagram by opening a print dialog model that is bound to the diagram window,
 * initialised, and pre-filled with the stored printer configuration.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityDiagramWindowPrintCommand : ViewModelCommand<ActivityDiagramWindowModel>
    {
        public override void Execute(ActivityDiagramWindowModel contextViewModel, object contextView)
        {
            var printDialogModel = new PrintDiagramDialogModel
            {
                DiagramViewModel = contextViewModel
            };

            printDialogModel.InitNew();
            // Runs after InitNew, so the copied printer settings are applied last and are the
            // values the dialog opens with.
            DiagramService.Export.CopyPrinterConfigurationToDialogModel(printDialogModel);

            // Unlike the goto-diagrams commands, this dialog gets the calling view as its owner.
            ViewModelService.ViewService.ShowDialog(printDialogModel, contextView);
        }
    }
}
