/*
 * Opens the edit dialog for a variation point through UpdateViewWithDialogCmd; the command is
 * marked as the default and requires write access. The only added logic makes the dialog read-only
 * when the dialog itself reports no write access.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandPosition(500)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class VariationPointViewEditCommand : UpdateViewWithDialogCmd<VariationPointViewModel, VariationPointDialogModel>
    {
        protected override bool GetExecuteAsync(VariationPointViewModel contextViewModel, VariationPointDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(VariationPointViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        protected override void SetupDialog(VariationPointViewModel contextViewModel, VariationPointDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // The base runs first so the dialog is filled before HasWriteAccessKind is read. The
            // flag is only ever set to true here, so a dialog that is already read-only stays
            // read-only.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
