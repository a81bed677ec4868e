/*
 * Opens the file behind a form reference control when the referenced entity is a file product or a
 * file product revision. The target comes from FormControlPropertyHelper, is checked by the
 * target-based CanExecute, and its entity id goes to FileProductService.OpenFile. BeginExecute
 * runs the same Execute on a background task, keeps IsWorking set while it runs and reports task
 * exceptions to the ErrorProvider. GetFileInfoForDownload only forwards to DownloadService.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    using System.Threading.Tasks;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// A command that opens the file of this product.
    /// </summary>
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FormControlReferenceViewOpenFileCommand : ViewModelCommand<FormControlReferenceViewModel>, IAsyncViewModelCommand
    {
        #region methods
        /// <inheritdoc/>
        public override void Execute(FormControlReferenceViewModel contextViewModel, object contextView)
        {
            if (contextViewModel == null)
            {
                return;
            }

            QueryRelationshipTargetViewModel targetViewModel = FormControlPropertyHelper.GetQueryRelationshipTargetViewModel(contextViewModel);

            // Execute re-checks the target itself, so a call that skipped CanExecute opens nothing
            // for a missing, deleted or non-file target.
            if (targetViewModel == null || !CanExecute(targetViewModel))
            {
                return;
            }

            FileProductService.OpenFile(targetViewModel.TargetEntityId);
        }

        /// <inheritdoc/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts and cleared in the continuation, which runs
            // whether the task succeeded or faulted, so the flag is reset in both cases.
            this.IsWorking = true;

            // The context view model is cast inside the task, so a view model of another type
            // faults the task with an invalid cast, which the continuation then reports.
            Task beginExecute = Task.Factory.StartNew(() => this.Execute((FormControlReferenceViewModel)contextViewModel, contextView));
            beginExecute.ContinueWith(
                b =>
                    {
                        if (beginExecute.IsFaulted && beginExecute.Exception != null)
                        {
                            // A faulted task wraps its errors in an AggregateException, and each
                            // inner exception is added to the error provider separately.
                            foreach (var e in beginExecute.Exception.InnerExceptions)
                            {
                                ErrorProvider.Instance.AddError(e);
                            }
                        }

                        this.IsWorking = false;
                    });
        }

        /// <inheritdoc/>
        public override bool CanExecute(FormControlReferenceViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            return this.CanExecute(FormControlPropertyHelper.GetQueryRelationshipTargetViewModel(contextViewModel));
        }

        /// <summary>
        /// Check whether this command can be executed for given relationship target.
        /// </summary>
        /// <param name="relationshipTarget">The relationship target contining the file product.</param>
        /// <returns>True if this command can be executed.</returns>
        public bool CanExecute(QueryRelationshipTargetViewModel relationshipTarget)
        {
            if (relationshipTarget == null || relationshipTarget.TargetEntityId == null)
            {
                return false;
            }

            // A revision id marked as a deleted revision stub is refused even when its type would
            // match below.
            var deletedRevisionStub = relationshipTarget.TargetEntityId as RevisionEntityId;

            if (deletedRevisionStub != null && deletedRevisionStub.IsDeletedRevisionStub)
            {
                return false;
            }

            // Only the two file product type ids pass. For example, a DirectoryProduct target
            // returns false here and is accepted by the open-folder command instead.
            return
                relationshipTarget.TargetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct" ||
                relationshipTarget.TargetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision";
        }

        /// <summary>
        /// Get the file information for download.
        /// </summary>
        /// <param name="devianceEntityId">File product entity ID.</param>
        /// <returns>Returns the file info.</returns>
        public FileInfoViewModel GetFileInfoForDownload(EntityId devianceEntityId)
        {
            return DownloadService.GetFileInfoForDownload(devianceEntityId);
        }
        #endregion
    }
}
