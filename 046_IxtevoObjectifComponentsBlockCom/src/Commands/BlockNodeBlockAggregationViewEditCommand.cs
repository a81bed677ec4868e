/*
 * Registers the default edit command for block node block aggregation view models at position 900,
 * requiring read and write access and editing through a PartPropertyDialogModel. The base dialog
 * flow is kept, except that the dialog is made read-only when it reports no write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [DefaultCommand]
    [CommandPosition(900), CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class BlockNodeBlockAggregationViewEditCommand : UpdateViewWithDialogCmd<BlockNodeBlockAggregationViewModel, PartPropertyDialogModel>
    {
        public override void Execute(BlockNodeBlockAggregationViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(BlockNodeBlockAggregationViewModel contextViewModel, PartPropertyDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        protected override void SetupDialog(BlockNodeBlockAggregationViewModel contextViewModel, PartPropertyDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // IsReadOnly is only set to true here and never cleared, so whatever the base setup
            // left stays in place when write access exists.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
