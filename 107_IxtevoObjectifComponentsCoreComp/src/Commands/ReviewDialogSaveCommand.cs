/*
 * Saves the review dialog and closes its view: a dialog without an EntityId is inserted and one
 * with an EntityId is updated. BeginExecute runs the save on a background task, reports any
 * exception that escapes, and resets IsWorking when the task ends.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

[CommandRequiredAccessRight(AccessKind.Create)]
[CommandPosition(900)]
public class ReviewDialogSaveCommand : ViewModelCommand<ReviewDialogModel>, IAsyncViewModelCommand
{
    public override void Execute(ReviewDialogModel contextViewModel, object contextView)
    {
        try
        {
            // The model is removed from the factory before saving, so it is gone from the factory
            // even when the save fails.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            if (contextViewModel.EntityId == null)
            {
                // A null EntityId marks a review that is not stored yet, so it is inserted and the
                // result is queried back as a ReviewViewModel.
                ViewModelService.InsertViewModelAndQueryResult<ReviewViewModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // These steps run only when the save succeeds; on an error the view stays open, the
            // model stays dirty, and the error goes to ErrorProvider.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }
        catch (Exception e)
        {
            ErrorProvider.Instance.AddError(e);
        }
    }
    
    // ReSharper disable once MethodHasAsyncOverload
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
        IsWorking = true;
        var beginExecute = Task.Factory.StartNew(() =>
        {
            Execute((ReviewDialogModel)contextViewModel, contextView);
        });

        beginExecute.ContinueWith(a =>
        {
            if (beginExecute.IsFaulted && beginExecute.Exception != null)
            {
                foreach (var innerException in beginExecute.Exception.InnerExceptions)
                {
                    ErrorProvider.Instance.AddError(innerException);
                }
            }
            // This resets IsWorking again, which also covers faults such as a failed cast that
            // never reach Execute's own reset.
            IsWorking = false;
        });
    }

}
