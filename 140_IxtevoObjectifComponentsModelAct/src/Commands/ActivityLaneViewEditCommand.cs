/*
 * Edits a lane through the generic update-with-dialog command, setting the dialog read-only after
 * setup when the partition behind the lane lacks write access; the other overrides only forward to
 * the base.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(500)]
    [DefaultCommand]
    public class ActivityLaneViewEditCommand : UpdateViewWithDialogCmd<ActivityLaneViewModel, ActivityLaneDialogModel>
    {
        protected override bool GetExecuteAsync(ActivityLaneViewModel contextViewModel, ActivityLaneDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        public override void Execute(ActivityLaneViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// After the base fills the dialog model, a missing partition dialog leaves the read-only
        /// flag untouched; otherwise the dialog and partition are read-only exactly when write
        /// access is absent.
        /// </summary>
        protected override void SetupDialog(ActivityLaneViewModel contextViewModel, ActivityLaneDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            if (dialogModel.ActivityPartitionDialog == null)
            {
                return;
            }
            dialogModel.IsReadOnly = !dialogModel.ActivityPartitionDialog.HasWriteAccessKind;

            dialogModel.ActivityPartitionDialog.IsReadOnly = dialogModel.IsReadOnly;
        }
    }
}
