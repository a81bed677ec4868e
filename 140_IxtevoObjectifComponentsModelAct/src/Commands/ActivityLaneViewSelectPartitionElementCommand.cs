namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// ModelActivity : ActivityLaneViewSelectPartitionElementCommand
    /// Chooses the element of the lane's partition in the element browser, as the partition dialog
    /// does, and stores the lane as its edit command stores it.
    /// </summary>
    [CommandPosition(8)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityLaneViewSelectPartitionElementCommand : ViewModelCommand<ActivityLaneViewModel>
    {
        public override void Execute(ActivityLaneViewModel contextViewModel, object contextView)
        {
            var laneEditCommand = new ActivityLaneViewEditCommand();
            ActivityLaneDialogModel dialogModel = laneEditCommand.QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            // The lane dialog is removed from the factory on every path, as after an edit.
            try
            {
                if (dialogModel.ActivityPartitionDialog != null)
                {
                    new ActivityPartitionDialogSelectPartitionElementCommand().Execute(dialogModel.ActivityPartitionDialog, contextView);
                    laneEditCommand.UpdateDialogModel(contextViewModel, dialogModel, false);
                }
            }
            finally
            {
                laneEditCommand.OnDisposeDialog(dialogModel);
            }
        }
    }
}
