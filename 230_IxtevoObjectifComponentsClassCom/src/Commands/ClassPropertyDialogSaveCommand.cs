/*
 * Saves a class property dialog and closes its view. A model without an entity id is inserted into
 * a "ClassProperties" collection; otherwise the existing entity is updated. For a new property, a
 * diagram class node as parent redirects the insert to that node's Class with a node-specific
 * result type. BeginExecute runs Execute on a background task and sets IsWorking for its duration.
 * It reports each inner exception of a faulted task to ErrorProvider.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class ClassPropertyDialogSaveCommand : ViewModelCommand<ClassPropertyDialogModel>, IAsyncViewModelCommand
    {
        #region public Methods

        public override void Execute(ClassPropertyDialogModel contextViewModel, object contextView)
        {
            // The instance is taken out of the factory before either the insert or the update.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            if (contextViewModel.EntityId == null)
            {
                // From a diagram class node, the property is added to the node's Class and queried
                // as ClassNodeClassPropertyViewModel. Any other parent gets it directly as a
                // ClassPropertyViewModel.
                if (contextViewModel.ParentViewModel is ClassDiagramClassNodeViewModel)
                {
                    ViewModelService.InsertViewModelAndQueryResult<ClassNodeClassPropertyViewModel>((contextViewModel.ParentViewModel as ClassDiagramClassNodeViewModel).Class, contextViewModel, "ClassProperties");
                }
                else
                {
                    ViewModelService.InsertViewModelAndQueryResult<ClassPropertyViewModel>(contextViewModel.ParentViewModel, contextViewModel, "ClassProperties");
                }
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            // Not reached when the save throws, so the dialog remains open after a failure.
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            // A wrong argument type fails in the cast inside the task and is reported through
            // ErrorProvider rather than thrown to the caller.
            var task = Task.Factory.StartNew(() => this.Execute((ClassPropertyDialogModel)contextViewModel, contextView));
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
