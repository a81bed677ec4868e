/*
 * Replaces one resource row of an activity dialog through a secondary dialog. QueryDialog builds a
 * ReplaceActivityResourceDialogModel from the row and its parent resources view model.
 * UpdateDialogModel then applies the dialog's result back to that parent through
 * ActivityResourceViewModelUtil. Both steps require the row's parent to be an
 * ActivityDialogActivityResourcesViewModel.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityDialogActivityResourceViewReplaceActivityResourceCommand : UpdateViewWithDialogCmd<
    ActivityDialogActivityResourceViewModel,
    ReplaceActivityResourceDialogModel>
    {
        public override void UpdateDialogModel(
          ActivityDialogActivityResourceViewModel contextViewModel,
          ReplaceActivityResourceDialogModel dialogModel,
          bool executeAsync)
        {
            // Without a resources parent there is nothing to update, so the dialog result is
            // dropped.
            if (!(contextViewModel.ParentViewModel is ActivityDialogActivityResourcesViewModel parentViewModel))
                return;
            ActivityResourceViewModelUtil.UpdateActivityResourcesAfterReplace(dialogModel, parentViewModel);
        }

        public override ReplaceActivityResourceDialogModel QueryDialog(
          ActivityDialogActivityResourceViewModel contextViewModel)
        {
            // Returning null means no dialog model is produced for a row that has no resources
            // parent.
            if (!(contextViewModel.ParentViewModel is ActivityDialogActivityResourcesViewModel parentViewModel))
                return null;
            ActivityDialogActivityResourceViewModel replaceActivityResource = contextViewModel;
            ReplaceActivityResourceDialogModel dialogModelToAdd = new ReplaceActivityResourceDialogModel();
            // InitNew runs first, with the row's own entity id. Only afterwards are the activity
            // name, working time per day, activity id and the row to replace copied in from the
            // parent.
            dialogModelToAdd.InitNew(replaceActivityResource.EntityId);
            dialogModelToAdd.ActivityName = parentViewModel.GetActivityName();
            dialogModelToAdd.ProjectDefaultWorkingTimePerDay = parentViewModel.ProjectDefaultWorkingTimePerDay;
            dialogModelToAdd.ActivityId = parentViewModel.EntityId;
            dialogModelToAdd.ActivityResourceToReplace = replaceActivityResource;
            // The parent's resources are loaded last, with false as the second argument, after
            // ActivityResourceToReplace has already been set.
            dialogModelToAdd.InitActivityResources(parentViewModel, false);
            return dialogModelToAdd;
        }
    }
}
