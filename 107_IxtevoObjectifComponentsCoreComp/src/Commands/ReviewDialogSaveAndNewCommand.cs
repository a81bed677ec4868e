/*
 * Saves the review dialog and replaces the window's content with a fresh dialog in one step.
 * SaveDialogAndInitNew runs the DialogService's InsertAndInitViewData operation and attaches the
 * new model to the old model's parent. Execute then copies the static dialog data into the new
 * model, switches the window to it, focuses its first element, and finally removes the old model
 * from the factory. BeginExecute runs Execute on a background task and keeps IsWorking true until
 * that task ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

[CommandRequiredAccessRight(AccessKind.Delete)]
[CommandPosition(1000)]
public class ReviewDialogSaveAndNewCommand :  ViewModelCommand<ReviewDialogModel>, IAsyncViewModelCommand
{
    private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
    private const string OPERATION_ID = "InsertAndInitViewData";
    public override void Execute(ReviewDialogModel contextViewModel, object contextView)
    {
        try
        {
            var newDialog = SaveDialogAndInitNew(contextViewModel);

            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialog);

            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            WpfViewService.PaneService.FocusFirstElement(newDialog);

            // This runs last, so if any earlier step throws, the old model stays registered and
            // the window keeps showing it.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }
        catch (Exception e)
        {
            ErrorProvider.Instance.AddError(e);
        }
    }

    public ReviewDialogModel SaveDialogAndInitNew(ReviewDialogModel contextViewModel)
    {
        List<ViewModel> viewModels = new List<ViewModel>();
        // The parent is passed only when present; otherwise the operation gets an empty list.
        if (contextViewModel.ParentViewModel != null)
        {
            viewModels.Add(contextViewModel.ParentViewModel);
        }

        // ReSharper disable once PossibleNullReferenceException
        var newDialogModel = ViewModelService.ExecuteOperation(
            MODEL_SERVICE_ID, OPERATION_ID,
            contextViewModel, contextViewModel, viewModels, false) as ReviewDialogModel;

        newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);

        return newDialogModel;
    }
    
    // ReSharper disable once MethodHasAsyncOverload
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
        IsWorking = true;
        // The cast in the lambda runs outside Execute's try block, so a model of the wrong type
        // faults the task instead of being caught there.
        var beginExecute = Task.Factory.StartNew(() =>
        {
            Execute((ReviewDialogModel)contextViewModel, contextView);
        });

        // The continuation runs whether or not the task faulted, so IsWorking is always reset.
        beginExecute.ContinueWith(a =>
        {
            if (beginExecute.IsFaulted && beginExecute.Exception != null)
            {
                foreach (var innerException in beginExecute.Exception.InnerExceptions)
                {
                    ErrorProvider.Instance.AddError(innerException);
                }
            }
            IsWorking = false;
        });
    }
}
