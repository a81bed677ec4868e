/*
 * Saves a generalisation set dialog in one of three ways, chosen by its parent. Under a node
 * dialog, DialogSaveService saves the node into the GeneralisationSetNodes collection and clears
 * IsDirty afterwards. Under another generalisation set dialog it saves with an empty collection
 * name. Standalone, it inserts the set when there is no EntityId, updates it otherwise, and clears
 * IsDirty. If the overlap setting changed, ValidationService then checks the generalisations
 * before the view closes. BeginExecute wraps Execute in a task that reports faults.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(700), CommandRequiredAccessRight(AccessKind.Write)]
    public class GeneralisationSetDialogSaveCommand : ViewModelCommand<GeneralisationSetDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(GeneralisationSetDialogModel contextViewModel, object contextView)
        {
            //Ändert sich die Generalisierungsart im Kontextfenster, dann alle Generalisierungen auf Gültigkeit prüfen.
            if (contextViewModel.ParentViewModel is GeneralisationSetNodeDialogModel)
            {
                // For the node case the outer node dialog, not the semantic dialog, is passed to
                // DialogSaveService, and its own parent is the owner.
                var parent = (contextViewModel.ParentViewModel as GeneralisationSetNodeDialogModel);

                DialogSaveService.Execute<GeneralisationSetNodeViewModel>(parent, parent.ParentViewModel, new DialogSaveServiceOptions()
                {
                    OwnerCollectionPropertyName = "GeneralisationSetNodes",
                    AfterSave = (vm) => { contextViewModel.IsDirty = false; }
                });
            }
            else if (contextViewModel.ParentViewModel is GeneralisationSetDialogModel)
            {
                // In this branch the code shown does not reset IsDirty.
                DialogSaveService.Execute<GeneralisationSetViewModel>(contextViewModel, contextViewModel.ParentViewModel, new DialogSaveServiceOptions()
                {
                    OwnerCollectionPropertyName = ""
                });
            }
            else
            {
                // A null EntityId means the set was never stored, so it is inserted and the result
                // queried; otherwise it is updated.
                if (contextViewModel.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<GeneralisationSetViewModel>(contextViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel);
                }

                contextViewModel.IsDirty = false;
            }

            // Runs only when the overlap flag changed. Unlike the save-and-new command, exceptions
            // here are not caught, so they fault the task and the view stays open.
            if (contextViewModel.IsOverlapping != contextViewModel.OldGeneralisationSetIsOverlapping)
            {
                ValidateGeneralisations(contextViewModel);
            }

            // Cleared here before the view closes, and again by BeginExecute's continuation.
            IsWorking = false;

            //Close the context Fenster
            if (contextView != null) { ViewModelService.ViewService.CloseView(contextView); }
        }

        private void ValidateGeneralisations(ViewModel viewModel)
        {
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BlockComponent.BlockServices.ValidationService",
                "ValidateGeneralisationSet",
                viewModel,
                viewModel,
                Enumerable.Empty<ViewModel>(),
                true);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            Task asyncTask = Task.Factory.StartNew(() => Execute((GeneralisationSetDialogModel)contextViewModel, contextView));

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
