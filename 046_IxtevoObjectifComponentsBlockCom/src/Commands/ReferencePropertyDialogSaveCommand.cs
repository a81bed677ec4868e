/*
 * Saves a reference property dialog in two steps, in a fixed order. The BlockService
 * UpdateReferenceProperty operation runs on the dialog first, then DialogSaveService stores it in
 * the parent's ReferenceProperties collection. IsWorking is then cleared and the view closed. If
 * either step throws, the view stays open and BeginExecute's continuation reports the exception.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1100), CommandRequiredAccessRight(AccessKind.Write)]
    public class ReferencePropertyDialogSaveCommand : ViewModelCommand<ReferencePropertyDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ReferencePropertyDialogModel contextViewModel, object contextView)
        {
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                "UpdateReferenceProperty",
                contextViewModel,
                contextViewModel,
                Enumerable.Empty<ViewModel>());

            DialogSaveService.Execute<ReferencePropertyViewModel>(contextViewModel, contextViewModel.ParentViewModel, new DialogSaveServiceOptions()
            {
                OwnerCollectionPropertyName = @"ReferenceProperties",
            });

            IsWorking = false;

            // The view is closed only when one was passed in; a null contextView skips closing.
            if (contextView != null) { ViewModelService.ViewService.CloseView(contextView); }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            Task asyncTask = Task.Factory.StartNew(() => Execute((ReferencePropertyDialogModel)contextViewModel, contextView));

            asyncTask.ContinueWith((Task c) =>
            {
                if (asyncTask.IsFaulted && asyncTask.Exception != null)
                {
                    foreach (Exception inner in asyncTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(inner);
                    }
                }

                IsWorking = false;
            });
        }
    }
} 
