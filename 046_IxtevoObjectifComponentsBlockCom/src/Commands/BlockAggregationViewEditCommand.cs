/*
 * Registers the default edit command for block aggregation view models at position 500, requiring
 * read and write access and editing through a PartPropertyDialogModel. Its Execute,
 * GetExecuteAsync and SetupDialog overrides only call the base class, so showing the dialog and
 * applying the edit follow UpdateViewWithDialogCmd unchanged.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [DefaultCommand]
    [CommandPosition(500), CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class BlockAggregationViewEditCommand : UpdateViewWithDialogCmd<BlockAggregationViewModel, PartPropertyDialogModel>
    {
        public override void Execute(BlockAggregationViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(BlockAggregationViewModel contextViewModel, PartPropertyDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        protected override void SetupDialog(BlockAggregationViewModel contextViewModel, PartPropertyDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
        }
    }
}
