/*
 * Saves a class event dialog and closes its view. A model without an entity id is inserted into a
 * "ClassEvents" collection; otherwise it is updated. For a new event, the owner and the result
 * type depend on whether the dialog was opened from a class node on a diagram or from another
 * parent. BeginExecute runs Execute on a background task and keeps IsWorking true until the task
 * ends. It forwards each inner exception of a faulted task to ErrorProvider.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class ClassEventDialogSaveCommand : ViewModelCommand<ClassEventDialogModel>, IAsyncViewModelCommand
    {
        #region public Methods

        public override void Execute(ClassEventDialogModel contextViewModel, object contextView)
        {
            // The model leaves the factory before it is saved, on both the insert path and the
            // update path.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            if (contextViewModel.EntityId == null)
            {
                // Under a diagram class node, the event goes into the node's Class and is queried
                // as ClassNodeClassEventViewModel. Any other parent receives it directly and gets
                // a ClassEventViewModel.
                if (contextViewModel.ParentViewModel is ClassDiagramClassNodeViewModel)
                {
                    ViewModelService.InsertViewModelAndQueryResult<ClassNodeClassEventViewModel>((contextViewModel.ParentViewModel as ClassDiagramClassNodeViewModel).Class, contextViewModel, "ClassEvents");
                }
                else
                {
                    ViewModelService.InsertViewModelAndQueryResult<ClassEventViewModel>(contextViewModel.ParentViewModel, contextViewModel, "ClassEvents");
                }
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            // Reached only when the save did not throw, so a failed save leaves the dialog open.
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            var task = Task.Factory.StartNew(() => this.Execute((ClassEventDialogModel)contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var error in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(error);
                    }
                }
                this.IsWorking = false;
            });
        }
        #endregion
    }
}
