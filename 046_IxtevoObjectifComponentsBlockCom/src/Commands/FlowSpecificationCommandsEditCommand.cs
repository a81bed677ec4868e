/*
 * Opens a FlowSpecificationDialogModel to edit a flow specification, and needs only read access to
 * run. After the base setup, SetupDialog makes the dialog read-only for users without write
 * access, so they can view but not change the data. The other overrides only forward to the base
 * class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
    [DefaultCommandAttribute]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class FlowSpecificationCommandsEditCommand : GenericUpdateViewWithDialogCmd<FlowSpecificationDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel,
            FlowSpecificationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, FlowSpecificationDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // This only ever sets IsReadOnly to true; it never clears a read-only state set
            // elsewhere.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
