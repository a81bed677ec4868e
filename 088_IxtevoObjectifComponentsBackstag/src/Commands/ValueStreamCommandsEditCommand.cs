/*
 * Default edit command for ValueStream entities, requiring write access and independent of the
 * session context, that opens the value stream dialog through the generic update-with-dialog base.
 * Only SetupDialog adds behaviour: after the base setup it switches the dialog to read-only when
 * the dialog model lacks write access.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPositionAttribute(100)]
    [IsSessionContextIndependentAttribute]
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream")]
    [DefaultCommandAttribute]
    public class ValueStreamCommandsEditCommand : GenericUpdateViewWithDialogCmd<ValueStreamDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ValueStreamDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, ValueStreamDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Only ever sets IsReadOnly to true; a dialog already read-only after the base setup
            // stays read-only even with write access.
            if (!dialogModel.HasWriteAccessKind) dialogModel.IsReadOnly = true;
        }
    }
}
