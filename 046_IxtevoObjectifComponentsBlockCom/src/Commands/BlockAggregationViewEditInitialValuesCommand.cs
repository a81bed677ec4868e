/*
 * Opens the part-property initial-values dialog for a block aggregation through the inherited
 * dialog flow. The only change to that flow is that the dialog is forced read-only when the user
 * lacks write access.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    [CommandPosition(600)]
    public class BlockAggregationViewEditInitialValuesCommand
        : UpdateViewWithDialogCmd<BlockAggregationViewModel, PartPropertyInitialValuesDialogModel>
    {
        public override void Execute(BlockAggregationViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(BlockAggregationViewModel contextViewModel, PartPropertyInitialValuesDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        protected override void SetupDialog(BlockAggregationViewModel contextViewModel, PartPropertyInitialValuesDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // This runs after the base setup, so it overrides whatever the base set. With write
            // access the base value of IsReadOnly is left as it was.
            if (dialogModel.HasWriteAccessKind == false)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
