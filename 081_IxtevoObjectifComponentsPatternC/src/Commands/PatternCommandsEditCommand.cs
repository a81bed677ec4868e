/*
 * Default command for a pattern entity; it opens the pattern dialog through the generic
 * update-with-dialog base and is declared with the Read and Create access kinds. GetExecuteAsync
 * and Execute only delegate to the base. The one real change is in SetupDialog, which locks the
 * dialog in some cases.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [DefaultCommand]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read | RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class PatternCommandsEditCommand : GenericUpdateViewWithDialogCmd<PatternDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PatternDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, PatternDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // This is set after base.SetupDialog, so it overrides whatever the base left in
            // IsReadOnly. The dialog is read-only when it shows a revision or when write access is
            // missing. For example, a current pattern with write access stays editable, while the
            // same pattern shown as a revision does not.
            dialogModel.IsReadOnly = dialogModel.IsRevisionViewModel || !dialogModel.HasWriteAccessKind;
        }
    }
}
