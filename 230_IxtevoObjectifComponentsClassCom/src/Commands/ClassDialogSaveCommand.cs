/*
 * Saves a class dialog and closes its view, choosing between two save paths by the dialog's
 * parent. When the parent is a ClassNodeDialogModel, that node dialog is the model that gets
 * inserted or updated. In that case GetOwnerCollectionName maps the node dialog's own parent to
 * the collection that receives a new node. Any other parent leaves the save to the
 * ExecuteSaveAction extension. BeginExecute runs Execute on a background task and holds IsWorking
 * true meanwhile. A continuation reports each inner exception of a faulted task to ErrorProvider.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class ClassDialogSaveCommand : ViewModelCommand<ClassDialogModel>, IAsyncViewModelCommand
    {
        #region public Methods

        public override void Execute(ClassDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is ClassNodeDialogModel)
            {
                var classNodeDialogModel = contextViewModel.ParentViewModel as ClassNodeDialogModel;
                // In this branch the node dialog, not this class dialog, is removed from the
                // factory and saved.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(classNodeDialogModel, true);
                // A new node is inserted under the node dialog's parent into the collection named
                // for that parent, and queried back as ClassDiagramClassNodeViewModel.
                if (classNodeDialogModel.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<ClassDiagramClassNodeViewModel>(classNodeDialogModel.ParentViewModel, classNodeDialogModel, this.GetOwnerCollectionName(classNodeDialogModel.ParentViewModel));
                }
                else
                {
                    ViewModelService.UpdateViewModel(classNodeDialogModel);
                }
            }
            else
            {
                // Any parent other than a node dialog saves this dialog itself, with
                // SystemClassViewModel as the result type.
                contextViewModel.ExecuteSaveAction<ClassDialogModel, SystemClassViewModel>(false);
            }
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {

            // Matching uses the exact full type name, so a subclass does not match its base. A
            // type derived from SystemClassViewModel has a different FullName and falls through to
            // "AdditionalChildren". Moving or renaming one of the listed types also sends it to
            // the default.
            var contextViewModelType = contextViewModel.GetType().FullName;

            switch (contextViewModelType)
            {
                case "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel":
                    return "ClassNodes";

                case "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel":
                    return "EmbeddedClasses";

                case "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageNodeViewModel":
                    return "AdditionalElements";
                // Any parent type not listed, including null-free unknown ones, gets the generic
                // child collection.
                default:
                    return "AdditionalChildren";
            }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            // A wrong argument type fails in the cast inside the task, not in the caller, and is
            // reported through ErrorProvider like any save error.
            var task = Task.Factory.StartNew(() => this.Execute((ClassDialogModel)contextViewModel, contextView));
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
