using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for replacing an assigned resource with a new resource
    /// </summary>
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ResourceAssignmentActivityResourceTreeViewReplaceResourceCommand : ExecuteWithDialogCmd<ResourceAssignmentActivityResourceTreeViewModel, ReplaceActivityResourceDialogModel>
    {
        /// <inheritdoc/>
        protected override String ModelServiceId
        {
            // Resolved by string on the server, so a rename there silently breaks this command.
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService"; }
        }

        /// <inheritdoc/>
        protected override String OperationId
        {
            get { return "ReplaceActivityResource"; }
        }

        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ResourceAssignmentActivityResourceTreeViewModel contextViewModel, ReplaceActivityResourceDialogModel inputViewModel)
        {
            // Always asynchronous, so the local update above is what the user sees first.
            return true;
        }

        /// <inheritdoc/>
        public override ViewModel Execute(ResourceAssignmentActivityResourceTreeViewModel contextViewModel, ReplaceActivityResourceDialogModel dialogModel, bool executeAsync)
        {
            // Client-side to avoid unnecessary round trips (as even though the updated ActivityResource is already read, it's looked up from the database again)
            ActivityResourceViewModelUtil.UpdateActivityResourcesAfterReplace(dialogModel, dialogModel);

            // Only the default refresh set is used here, unlike the project user tree variant,
            // which refreshes the parent instead.
            return base.Execute(contextViewModel, dialogModel, executeAsync);
        }
    }
}
