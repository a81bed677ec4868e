/*
 * Adds the default update command for Review entities, which needs write access and opens a
 * ReviewDialogModel through the generic update-with-dialog base. Every override forwards to the
 * base, except SetupDialog, which also makes the dialog read-only when HasWriteAccessKind is
 * false.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

[CommandRequiredAccessRight(AccessKind.Write)]
[CommandPosition(100)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
[DefaultCommand]
public class  ReviewCommandsUpdateCommand : GenericUpdateViewWithDialogCmd<ReviewDialogModel>
{
    protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
    {
        return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
        base.Execute(contextViewModel, contextView);
    }

    protected override void SetupDialog(ViewModel contextViewModel, ReviewDialogModel dialogModel)
    {
        base.SetupDialog(contextViewModel, dialogModel);

        // This only ever sets IsReadOnly to true and never clears it, so a dialog with write
        // access keeps whatever value the base setup left.
        if (!dialogModel.HasWriteAccessKind)
        {
            dialogModel.IsReadOnly = true;
        }
    }
}
