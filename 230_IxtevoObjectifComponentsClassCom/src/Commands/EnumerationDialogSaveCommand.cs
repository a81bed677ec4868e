/*
 * Saves an enumeration dialog through the ExecuteSaveAction extension, with EnumerationViewModel
 * as the result type. Execute then clears the dirty flag and closes the view.
 * GetOwnerCollectionName maps a parent's exact type name to a collection name. BeginExecute runs
 * Execute on a background task with IsWorking set meanwhile. It reports each inner exception of a
 * faulted task to ErrorProvider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class EnumerationDialogSaveCommand : ViewModelCommand<EnumerationDialogModel>, IAsyncViewModelCommand
    {
        #region public Methods

        public override void Execute(EnumerationDialogModel contextViewModel, object contextView)
        {
            // This command does no EntityId check and no factory removal itself; the extension
            // method does the whole save.
            contextViewModel.ExecuteSaveAction<EnumerationDialogModel, EnumerationViewModel>(false);
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            // Skipped when the save throws, so the dialog stays open while the error is reported.
            ViewModelService.ViewService.CloseView(contextView);
        }

        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            // The comparison is on the exact full type name. Only SystemClassViewModel itself
            // yields "EmbeddedEnumerations"; a subclass of it, or any other type, yields
            // "AdditionalChildren".
            var contextViewModelType = contextViewModel.GetType().FullName;

            switch (contextViewModelType)
            {
                case "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel":
                    return "EmbeddedEnumerations";

                default:
                    return "AdditionalChildren";
            }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            var task = Task.Factory.StartNew(() => this.Execute((EnumerationDialogModel)contextViewModel, contextView));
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
