/*
 * Opens the cumulative flow diagram edit dialog through the generic update-with-dialog command and
 * makes the dialog read-only when the user lacks write access.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command CumulativeFlowDiagramCommandsEditCommand.
    /// </summary>  
    [CommandPosition(200)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<CumulativeFlowDiagramDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, CumulativeFlowDiagramDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, CumulativeFlowDiagramDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // This runs after the base setup, so the flag is applied to the prepared dialog. It
            // only ever sets IsReadOnly to true and never clears a value set elsewhere.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }




    }
}
