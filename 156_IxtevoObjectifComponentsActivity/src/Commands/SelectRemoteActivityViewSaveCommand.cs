/*
 * Finishes the remote-activity dialog by asking the remote activity service to create an external
 * activity reference from the dialog model. It then closes the dialog and removes the dialog model
 * from the view model factory. BeginExecute runs the same Execute on a background task, sets
 * IsWorking while it runs and reports any failure to ErrorProvider.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command SelectRemoteActivityViewSaveCommand.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class SelectRemoteActivityViewSaveCommand : ViewModelCommand<SelectRemoteActivityViewModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RemoteActivityService";
        private const string OperationId = "CreateExternalActivityReference";

        /// <summary>
        /// Executes the specified command for the specified viewmodel.
        /// </summary>
        ///  <param name="contextViewModel">The ViewModel the command shall be executed for</param>
        ///  <param name="contextView">the repsective contextview, e.g. OwnerView</param>
        public override void Execute(SelectRemoteActivityViewModel contextViewModel, object contextView)
        {
            // The step's parent view model must be the SelectRemoteActivityDialogModel, or the
            // cast throws. The dialog model is passed both as the operation's context and as its
            // target, with no input view models.
            var dialogModel = (SelectRemoteActivityDialogModel)contextViewModel.ParentViewModel;
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel, dialogModel, Enumerable.Empty<ViewModel>());

            // Closing the view and removing the model come after the operation. If the operation
            // throws, the dialog stays open and the model stays in the factory.
            ViewModelService.ViewService.CloseView(contextView);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        /// <summary>
        /// Common implementation of the BeginExecute method.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() => Execute((SelectRemoteActivityViewModel)contextViewModel, contextView));
            beginExecute.ContinueWith(a =>
            {
                // Each inner exception of the failed task is reported separately. IsWorking is
                // cleared afterwards whether the task succeeded or failed.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    foreach (var ex in beginExecute.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(ex);
                IsWorking = false;
            });
        }
    }
}
