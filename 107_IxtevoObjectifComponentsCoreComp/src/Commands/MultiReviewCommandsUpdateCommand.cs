/*
 * Edits a MultiReview through the generic update-with-dialog command, using a
 * MultiReviewDialogModel. The base class sets up the dialog first. The dialog is then switched to
 * read-only when it reports no write access kind, so users without write access get a dialog they
 * cannot edit.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class MultiReviewCommandsUpdateCommand : GenericUpdateViewWithDialogCmd<MultiReviewDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, MultiReviewDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, MultiReviewDialogModel dialogModel)
        {
            // The base setup runs first, so the read-only switch is applied on top of whatever the
            // base configures.
            base.SetupDialog(contextViewModel, dialogModel);

            // Only ever sets IsReadOnly to true; it never clears a read-only state that is already
            // set.
            if (!dialogModel.HasWriteAccessKind)
                dialogModel.IsReadOnly = true;
        }
    }
}
