/*
 * Saves a class extension point dialog. A new extension point is inserted into the
 * ClassExtensionPoints collection of its owner, an existing one is updated, and then the dialog is
 * closed. BeginExecute runs the same save as a task, reports any exceptions to ErrorProvider and
 * clears IsWorking when the task ends.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using System;
  using System.Threading.Tasks;

  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;

  [CommandPosition(600)]
  [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
  public class ClassExtensionPointDialogSaveCommand : ViewModelCommand<ClassExtensionPointDialogModel>, IAsyncViewModelCommand
  {
    #region Public Methods
    public override void Execute(ClassExtensionPointDialogModel contextViewModel, object contextView)
    {
      // The dialog model is removed from the factory before any save happens.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

      // A null EntityId marks a new extension point, which must be inserted rather than updated.
      if (contextViewModel.EntityId == null)
      {
        // When the dialog was opened from a class node on a diagram, the insert targets the node's
        // Class instead of the node itself.
        if (contextViewModel.ParentViewModel is ClassDiagramClassNodeViewModel)
        {
          ViewModelService.InsertViewModelAndQueryResult<ClassNodeClassExtensionPointViewModel>((contextViewModel.ParentViewModel as ClassDiagramClassNodeViewModel).Class, contextViewModel, "ClassExtensionPoints", 0, false);
        }
        else
        {
          ViewModelService.InsertViewModelAndQueryResult<ClassNodeClassExtensionPointViewModel>(contextViewModel.ParentViewModel, contextViewModel, "ClassExtensionPoints", 0, false);
        }
      }
      else
      {
        ViewModelService.UpdateViewModel(contextViewModel);
      }

      // Reached only if the insert or update did not throw, so a failed save leaves IsDirty
      // unchanged and the view open.
      contextViewModel.IsDirty = false;

      IsWorking = false;

      ViewModelService.ViewService.CloseView(contextView);
    }
    
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      // Execute runs inside the task, so an exception there, including an invalid cast of
      // contextViewModel, faults the task instead of reaching the caller.
      var beginExecute = Task.Factory.StartNew(() => Execute((ClassExtensionPointDialogModel)contextViewModel, contextView));
      beginExecute.ContinueWith(a =>
        {
          // Each inner exception of the faulted task is reported separately, and IsWorking is
          // reset after success and failure alike.
          if (beginExecute.IsFaulted && beginExecute.Exception != null)
          {
            foreach (var e in beginExecute.Exception.InnerExceptions)
            {
              ErrorProvider.Instance.AddError(e);
            }

          }
          IsWorking = false;
        });
    }
    #endregion Public Methods
  }
}
