using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Provides execution of the ReplaceActivityResourceCommand from any type.
    /// </summary>
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ActivityResourceProjectUserTreeViewReplaceResourceCommand : ExecuteWithDialogCmd<ActivityResourceProjectUserTreeViewModel, ReplaceActivityResourceDialogModel>
    {
        /// <inheritdoc/>
        protected override String ModelServiceId
        {
            // The service and operation names must match the server-side dialog service exactly,
            // as they are resolved by string.
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService"; }
        }

        /// <inheritdoc/>
        protected override String OperationId
        {
            get { return "ReplaceActivityResource"; }
        }

        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ActivityResourceProjectUserTreeViewModel contextViewModel, ReplaceActivityResourceDialogModel inputViewModel)
        {
            // Replacing always runs asynchronously, whatever the dialog holds.
            return true;
        }

        /// <inheritdoc/>
        public override ViewModel Execute(ActivityResourceProjectUserTreeViewModel contextViewModel, ReplaceActivityResourceDialogModel dialogModel, bool executeAsync)
        {
            // Client-side to avoid unnecessary round trips (as even though the updated ActivityResource is already read, it's looked up from the database again)
            ActivityResourceViewModelUtil.UpdateActivityResourcesAfterReplace(dialogModel, dialogModel);

            // The parent view model is refreshed rather than the tree node itself, since the
            // replace affects sibling resources shown under the same parent.
            return base.Execute(contextViewModel, dialogModel, new List<ViewModel> { contextViewModel.ParentViewModel }, executeAsync);
        }

    }
}
