/*
 * Saves an enumeration value dialog: it inserts a new value or updates an existing one, then
 * closes the view. BeginExecute wraps the save in a task whose continuation reports exceptions and
 * clears IsWorking.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using System;
  using System.Threading.Tasks;

  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;

  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
  public class EnumerationValueDialogSaveCommand : ViewModelCommand<EnumerationValueDialogModel>, IAsyncViewModelCommand
  {
    #region Public Methods
    public override void Execute(EnumerationValueDialogModel contextViewModel, object contextView)
    {
      // The dialog model is removed from the view-model factory before the entity is written.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
      
      // A model with no EntityId yet is a new value.
      if (contextViewModel.EntityId == null)
      {
        // Under an enumeration parent, the value joins that parent's EnumerationValues collection;
        // otherwise the model is inserted on its own.
        if (contextViewModel.ParentViewModel is EnumerationViewModel)
        {
          ViewModelService.InsertViewModelAndQueryResult<EnumerationValueViewModel>(contextViewModel.ParentViewModel, contextViewModel, "EnumerationValues", 0, false);
        }
        else
        {
          ViewModelService.InsertViewModel(contextViewModel);
        }
      }
      else
      {
        ViewModelService.UpdateViewModel(contextViewModel);
      }

      // Reached only after a successful insert or update; if either throws, IsDirty keeps its
      // value and the view stays open.
      contextViewModel.IsDirty = false;

      IsWorking = false;

      ViewModelService.ViewService.CloseView(contextView);
    }
    
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      // The cast happens inside the task, so a wrong model type faults the task and is reported by
      // the continuation.
      var beginExecute = Task.Factory.StartNew(() => Execute((EnumerationValueDialogModel)contextViewModel, contextView));
      beginExecute.ContinueWith(a =>
        {
          // Reports every inner exception, then clears IsWorking whether or not the task failed.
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
