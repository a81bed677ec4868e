/*
 * Saves a requirement dialog either synchronously through Execute or on a background task through
 * BeginExecute. When the dialog belongs to a requirement node dialog, the node dialog is saved: it
 * is inserted into its parent diagram or window if it has no entity id yet, and updated otherwise.
 * Otherwise the requirement dialog itself is inserted or updated. Execute then clears IsWorking
 * and the dirty flag and closes the view.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using System.Threading.Tasks;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// Requirement dialog save command.
    /// </summary>
    [CommandPosition(6400)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    [IsSessionContextIndependent]
    public class RequirementDialogSaveCommand : ViewModelCommand<RequirementDialogModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc/>
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // For a requirement node dialog, the save acts on the parent node dialog and not on
            // the inner requirement dialog.
            if (contextViewModel.ParentViewModel is RequirementNodeDialogModel)
            {
                var parentViewModel = contextViewModel.ParentViewModel as RequirementNodeDialogModel;
                // The instance is removed from the factory before it is inserted or updated.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(parentViewModel);
                // A null EntityId means the node has not been stored yet, so it is inserted
                // instead of updated.
                if (parentViewModel.EntityId == null)
                {
                    this.InsertNodeViewModel(parentViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(parentViewModel);
                }
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

                if (contextViewModel.EntityId == null)
                {
                    // A new requirement is inserted and read back as a SystemRequirementViewModel,
                    // which is passed to ProcessResultAction when one is set.
                    var insertedVm = ViewModelService.InsertViewModelAndQueryResult<SystemRequirementViewModel>(contextViewModel);
                    contextViewModel.ProcessResultAction?.Invoke(insertedVm);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel);
                }
            }

            // IsWorking is cleared here for direct calls; the BeginExecute continuation clears it
            // again.
            this.IsWorking = false;
            // The dirty flag is cleared before the view closes.
            contextViewModel.IsDirty = false;
            ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Insert node view model to parent.
        /// </summary>
        /// <param name="nodeDialogModel">Node dialog model.</param>
        private void InsertNodeViewModel(RequirementNodeDialogModel nodeDialogModel)
        {
            var parentViewModel = nodeDialogModel.ParentViewModel;

            // A node that sits in a diagram lane is inserted through the requirements diagram
            // service together with that lane, and the parent is refreshed. This path skips the
            // collection-based insert below.
            if (nodeDialogModel.ContainerDiagramLane != null)
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService", "InsertNodeWithNodeReferences", parentViewModel, new ViewModel[] { nodeDialogModel, nodeDialogModel.ContainerDiagramLane }, new[] { parentViewModel });
                return;
            }

            // Without a lane, the node is inserted into the parent's collection chosen by
            // GetOwnerCollectionName.
            ViewModelService.InsertViewModelAndQueryResult<RequirementNodeViewModel>(parentViewModel, nodeDialogModel, this.GetOwnerCollectionName(parentViewModel));
        }

        /// <summary>
        /// Gets the collection name where child should be inserted for given view model.
        /// </summary>
        /// <param name="contextViewModel">The view model on which the insert command is executed.</param>
        /// <returns>The collection name on which the owner view model must insert its children.</returns>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            // The match is on the exact full type name. For example, a GoalDiagramWindowModel
            // parent yields "AdditionalNodes", and any unlisted type yields "AdditionalChildren".
            switch (contextViewModel.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel":
                    return "RequirementNodes";
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
                case "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel":
                    return "AdditionalNodes";
                default:
                    return "AdditionalChildren";
            }
        }

        /// <inheritdoc/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts, so it is already true while the save runs.
            this.IsWorking = true;
            // Task.Factory.StartNew runs Execute, including CloseView, away from the calling
            // thread.
            var beginExecute = Task.Factory.StartNew(() =>
            {
                this.Execute((RequirementDialogModel)contextViewModel, contextView);
            });

            // The continuation runs whether the save succeeded or faulted. Each inner exception is
            // reported separately, and IsWorking is reset in both cases.
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var ex in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;
            });
        }
    }
}
