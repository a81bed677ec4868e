/*
 * Opens the edit dialog for a variation as the default command, requiring write access. After the
 * UpdateViewWithDialogCmd base sets up the dialog, the dialog is switched to read-only when it
 * reports no write access.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandPosition(400)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class VariationViewEditCommand : UpdateViewWithDialogCmd<VariationViewModel, VariationDialogModel>
    {
        protected override bool GetExecuteAsync(VariationViewModel contextViewModel, VariationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(VariationViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        protected override void SetupDialog(VariationViewModel contextViewModel, VariationDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // This check runs after base.SetupDialog so that HasWriteAccessKind reflects the
            // filled dialog. IsReadOnly is never reset to false here.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
