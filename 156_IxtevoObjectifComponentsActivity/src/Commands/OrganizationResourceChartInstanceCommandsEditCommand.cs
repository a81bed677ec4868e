/*
 * Edits an organization resource chart instance through a dialog-based update. Running the command
 * requires write access, and the dialog opens read-only when the dialog model itself reports no
 * write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OrganizationResourceChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<OrganizationResourceChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, OrganizationResourceChartInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, OrganizationResourceChartInstanceDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Applied after the base setup has run. Without write access the dialog still opens,
            // but only for viewing.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
