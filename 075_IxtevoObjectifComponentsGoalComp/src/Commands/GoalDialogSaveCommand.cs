/*
 * Saves a goal dialog and closes its window. When the dialog's parent is a node dialog, that node
 * dialog is removed from the view model factory and then inserted or updated. Otherwise the
 * dialog's own save action runs without re-querying after an update. BeginExecute runs Execute on
 * a background task and, once it ends, reports failures and clears IsWorking.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GoalDialogSaveCommand : ViewModelCommand<GoalDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(GoalDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is GoalNodeDialogModel)
            {
                var contextViewModelNode = contextViewModel.ParentViewModel as GoalNodeDialogModel;

                // remove old dialog from factory
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModelNode, true);

                // A null EntityId marks an entity never saved. It is inserted and read back as a
                // GoalNodeViewModel; an existing one is only updated.
                if (contextViewModelNode.EntityId == null)        // neuanlage
                {
                    ViewModelService.InsertViewModelAndQueryResult<GoalNodeViewModel>(contextViewModelNode);
                }
                else                                            // bearbeiten
                {
                    ViewModelService.UpdateViewModel(contextViewModelNode);
                }
            }
            else
            {
                // With queryResultOnUpdate false, the saved data is not fetched again after an
                // update.
                contextViewModel.ExecuteSaveAction<GoalDialogModel, GoalViewModel>(queryResultOnUpdate: false);
            }

            // This must happen before CloseView, so the close sees a clean dialog.
            contextViewModel.IsDirty = false;           // Force close Window, without MessageBox
            // Cleared here before the view closes; the continuation in BeginExecute clears it
            // again after the task ends.
            IsWorking = false;

            ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Gets the name of the owner node collection property.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>Name of the owner property.</returns>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            // Compares the exact full type name, so a subclass of the diagram window falls through
            // to AdditionalChildren.
            if (contextViewModel.GetType().FullName == $"{nameof(Ixtevo)}.{nameof(Objectif)}.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel")
            {
                return "GoalNodes";
            }

            return nameof(ViewModel.AdditionalChildren);
        }

        #region command async

        /// <summary>
        /// The BeginExecute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // is working
            IsWorking = true;

            // start execute as task
            var beginExecute = Task.Factory.StartNew(() => this.Execute((GoalDialogModel)contextViewModel, contextView));

            beginExecute.ContinueWith(a =>
            {
                // The continuation runs whether the task succeeds or fails; errors are reported
                // only for a faulted task.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    // A faulted task wraps its errors in an AggregateException, so each inner
                    // exception is recorded separately.
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                // is not working
                IsWorking = false;
            });
        }

        #endregion
    }
}
