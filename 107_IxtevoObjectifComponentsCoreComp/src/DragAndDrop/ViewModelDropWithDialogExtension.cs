using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
  /// <summary>
  /// View model drop extension which shows a dialog when dropping.
  /// </summary>
  /// <typeparam name="TargetViewModelType">The type of the target view model.</typeparam>
  public abstract class ViewModelDropWithDialogExtension<TargetViewModelType> :
    ViewModelDropExtension<TargetViewModelType>,
    IViewModelDropWithDialogExtension
    where TargetViewModelType : ViewModel
  {
    /// <summary>
    /// Removes the items that have been handled from the remaining drag view models.
    /// </summary>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled yet.</param>
    protected abstract void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels);

    #region IViewModelDropWithDialogExtension

    /// <summary>
    /// Unlike the interface methods below, this path shows a dialog first. Both the dialog creation
    /// and the later processing get the same list, passed by reference, so a handler may replace
    /// the list itself.
    /// </summary>
    void IViewModelDropWithDialogExtension.ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType, SemanticPoint dropPosition)
    {
      // The current count is passed as the initial count, because no items have been handled
      // before the dialog opens.
      ViewModel dropOnDialog = CreateDialogForDropOn(targetViewModel, remainingDragViewModels, dropType, remainingDragViewModels.Count);

      // The default CreateDialogForDropOn returns null, so a subclass must supply a dialog for
      // this call to make sense. A false result is taken as a cancel.
      if (ViewModelService.ViewService.ShowDialogAtPosition(dropOnDialog, null, dropPosition))
      {
        // The context dialog path is used only when both checks pass: by default that needs
        // exactly one remaining item and an overridden HasContextDialogForExecuteDropOn, which
        // returns false by default.
        if (this.CanExecuteWithContextDialog(remainingDragViewModels)
          && this.HasContextDialogForExecuteDropOn(dropOnDialog))
        {
          ProcessDialogResultOfDropOnWithContextDialog(dropOnDialog, targetViewModel,
            ref remainingDragViewModels, dropType);
        }
        else
        {
          ProcessDialogResultOfDropOn(dropOnDialog, targetViewModel, ref remainingDragViewModels,
            dropType);
        }
      }
      else
      {
        // When the dialog is cancelled, nothing is dropped, but the subclass still removes its
        // items so the caller does not offer them again.
        this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
      }
    }

    /// <summary>
    /// Determines if ExecuteDropOn can be executed as "DropOn with context dialog" (the code
    /// against a temporary DropOnModel (context dialog) and call <see cref="ProcessDialogResultOfDropOn"/>.
    /// This method gets the list of drag view models and can control if this should be the case. Hightlevel
    /// protocol for drop on with context dialog (ProcessDialogResultOfDropOnWithContextDialog) will do this
    /// check before breaking the iteration - so you can for example check the count of selected items.
    /// </summary>
    public virtual Boolean CanExecuteWithContextDialog(List<ViewModel> remainingDragViewModels)
    {
      // By default only a single remaining item can use the context dialog; an empty list or
      // several items take the plain path.
      return (remainingDragViewModels.Count == 1);
    }

    /// <summary>
    /// Method to check if the dropOnActionDialog is able to create a context dialog.
    /// </summary>
    /// <param name="selectActionOrDropOnDialogModel">the model off the select action dialog</param>
    public virtual Boolean HasContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel)
    {
      // False by default, so the context dialog path stays unused until a subclass overrides this.
      return false;
    }

    /// <summary>
    /// Use the dropOnActionDialog to create a new context dialog. It will be called by
    /// <see cref="ProcessDialogResultOfDropOnWithContextDialog"/>.
    /// You can call it separately to control the process.
    /// </summary>
    /// <param name="selectActionOrDropOnDialogModel">the model off the selectActionDialog</param>
    /// <param name="targetViewModel"></param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled yet.</param>
    /// <returns>The new context dialog model or null.</returns>
    public virtual ViewModel GetContextDialogForExecuteDropOn(
      ViewModel selectActionOrDropOnDialogModel,
      ViewModel targetViewModel,
      ref List<ViewModel> remainingDragViewModels)
    {
      return null;
    }

    public virtual void ShowContextDialogForExecuteDropOn(ViewModel contextDialogModel)
    {
      // Shown without a position, unlike the action dialog, which is placed at the drop point.
      ViewModelService.ViewService.ShowDialog(contextDialogModel, null);
    }

    /// <summary>
    /// If HasDropDialog(...) returns true this method will be called after the dialog was closed.
    /// Dialog are needed for the following cases:
    /// - The behavior of the navigation operation depends on the selected dialog option (i.e. 'Copy'
    /// or 'Move' in case drag operation is Move).
    /// - More Information need to be provided prior the navigation operation can be executed (i.e.
    /// the name of the folder for the copied associations).
    /// - Confirmation was requested before the execution of the navigation operation.
    ///
    /// The implementation of this method must handle all remaining drag view models or remove
    /// items from the list.
    /// When the dialog is cancelled the remaing drag view models will be removed automatically from
    /// the list after this method has been executed.
    /// This is possible because the list is given by reference to the method for modification.
    /// </summary>
    /// <param name="selectActionOrDropOnDialogModel">the select action dialog to check the settings</param>
    /// <param name="targetViewModel">The view model the drag view model is dropped onto.</param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled yet.
    /// All handled items have been removed already. If cancel button was pressed all remaining</param>
    /// <param name="dropType">The drop type.</param>
    public virtual void ProcessDialogResultOfDropOnWithContextDialog(ViewModel selectActionOrDropOnDialogModel,
      ViewModel targetViewModel,
      ref List<ViewModel> remainingDragViewModels,
      DragDropType dropType)
    {
      // The context dialog is built while all items are still in the list; the removal happens
      // only afterwards.
      ViewModel contextDialog = this.GetContextDialogForExecuteDropOn(selectActionOrDropOnDialogModel, targetViewModel, ref remainingDragViewModels);
      // Items are removed even when no context dialog is created, so a null dialog still ends the
      // drop for these items.
      this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
      // A null context dialog ends the drop silently with no dialog shown; null is what the
      // default GetContextDialogForExecuteDropOn returns.
      if (contextDialog == null)
      {
        return;
      }
      this.ShowContextDialogForExecuteDropOn(contextDialog);
    }

    /// <summary>
    /// If HasDropDialog(...) returns true this method will be called after the dialog was closed.
    /// Dialog are needed for the following cases:
    /// - The behavior of the navigation operation depends on the selected dialog option (i.e. 'Copy'
    /// or 'Move' in case drag operation is Move).
    /// - More Information need to be provided prior the navigation operation can be executed (i.e.
    /// the name of the folder for the copied associations).
    /// - Confirmation was requested before the execution of the navigation operation.
    /// The implementation of this method must handle all remaining drag view models or remove
    /// items from the list.
    /// When the dialog is cancelled the remaing drag view models will be removed automatically from
    /// the list after this method has been executed.
    /// </summary>
    /// <param name="selectDialogModel">the select dialog to check the settings</param>
    /// <param name="targetViewModel">The view model the drag view model is dropped onto.</param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled yet.
    /// All handled items have been removed already. If cancel button was pressed all remaining</param>
    /// <param name="dropType">The drop type.</param>
    public virtual void ProcessDialogResultOfDropOn(ViewModel selectDialogModel,
      ViewModel targetViewModel,
      ref List<ViewModel> remainingDragViewModels,
      DragDropType dropType)
    {
      return;
    }

    void IViewModelDropWithDialogExtension.ExecuteDropAbove(ViewModel targetViewModel,
      ref List<ViewModel> remainingDragViewModels,
      DragDropType dropType, SemanticPoint dropPosition)
    {
      // Drop above and below have no context dialog step: after confirmation the result goes
      // straight to the processing method.
      ViewModel dialog = this.CreateDialogForDropAbove(targetViewModel, remainingDragViewModels, dropType);

      // A false result is taken as a cancel, and the items are removed without any processing.
      if (ViewModelService.ViewService.ShowDialogAtPosition(dialog, null, dropPosition))
      {
        this.ProcessDialogResultOfDropAbove(dialog, targetViewModel, ref remainingDragViewModels, dropType);
      }
      else
      {
        this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
      }
    }

    /// <summary>
    /// If HasDropDialog(...) returns true this method will be called after the dialog was closed.
    /// Dialog are needed for the following cases:
    /// - The behavior of the navigation operation depends on the selected dialog option (i.e. 'Copy'
    /// or 'Move' in case drag operation is Move).
    /// - More Information need to be provided prior the navigation operation can be executed (i.e.
    /// the name of the folder for the copied associations).
    /// - Confirmation was requested before the execution of the navigation operation.
    ///
    /// The implementation of this method must handle all remaining drag view models or remove
    /// items from the list.
    /// When the dialog is cancelled the remaing drag view models will be removed automatically from
    /// the list after this method has been executed.
    /// This is possible because the list is given by reference to the method for modification.
    /// </summary>
    /// <param name="dialogModel">The dialog view model.</param>
    /// <param name="targetViewModel">The view model the drag view model is dropped onto.</param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled yet.
    /// All handled items have been removed already. If cancel button was pressed all remaining</param>
    /// <param name="dropType">The drop type.</param>
    public virtual void ProcessDialogResultOfDropAbove(ViewModel dialogModel, ViewModel targetViewModel,
      ref List<ViewModel> remainingDragViewModels,
      DragDropType dropType)
    {
    }

    void IViewModelDropWithDialogExtension.ExecuteDropBelow(ViewModel targetViewModel,
      ref List<ViewModel> remainingDragViewModels,
      DragDropType dropType, SemanticPoint dropPosition)
    {
      // Same flow as drop above: show at the drop position, process on confirm, otherwise remove
      // the handled items.
      ViewModel dialog = this.CreateDialogForDropBelow(targetViewModel, remainingDragViewModels, dropType);

      if (ViewModelService.ViewService.ShowDialogAtPosition(dialog, null, dropPosition))
      {
        this.ProcessDialogResultOfDropBelow(dialog, targetViewModel, ref remainingDragViewModels, dropType);
      }
      else
      {
        this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
      }
    }

    /// <summary>
    /// If HasDropDialog(...) returns true this method will be called after the dialog was closed.
    /// Dialog are needed for the following cases:
    /// - The behavior of the navigation operation depends on the selected dialog option (i.e. 'Copy'
    /// or 'Move' in case drag operation is Move).
    /// - More Information need to be provided prior the navigation operation can be executed (i.e.
    /// the name of the folder for the copied associations).
    /// - Confirmation was requested before the execution of the navigation operation.
    /// The implementation of this method must handle all remaining drag view models or remove
    /// items from the list.
    /// When the dialog is cancelled the remaing drag view models will be removed automatically from
    /// the list after this method has been executed.
    /// </summary>
    /// <param name="dialogModel">The dialog view model.</param>
    /// <param name="targetViewModel">The view model the drag view model is dropped onto.</param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled yet.
    /// All handled items have been removed already. If cancel button was pressed all remaining</param>
    /// <param name="dropType">The drop type.</param>
    public virtual void ProcessDialogResultOfDropBelow(ViewModel dialogModel, ViewModel targetViewModel,
      ref List<ViewModel> remainingDragViewModels,
      DragDropType dropType)
    {
    }

    /// <summary>
    /// Create dialog when drop on event is called for view model.
    /// </summary>
    /// <param name="targetViewModel">The target view model.</param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled
    /// yet.</param>
    /// <param name="dragDropType">The DragDropType.</param>
    /// <param name="initialDragViewModelsCount">The initial drag items count.</param>
    public virtual ViewModel CreateDialogForDropOn(
      ViewModel targetViewModel,
      List<ViewModel> remainingDragViewModels,
      DragDropType dragDropType,
      long initialDragViewModelsCount)
    {
      // Returns null by default. The subclass is responsible for returning a real dialog before
      // the dialog path shows it.
      return null;
    }

    /// <summary>
    /// Create dialog when drop above event is called for view model.
    /// </summary>
    /// <param name="targetViewModel">The target view model.</param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled
    /// yet.</param>
    /// <param name="dragDropType">The DragDropType.</param>
    public virtual ViewModel CreateDialogForDropAbove(
      ViewModel targetViewModel,
      List<ViewModel> remainingDragViewModels,
      DragDropType dragDropType)
    {
      return null;
    }

    /// <summary>
    /// Creates the dialog for drop below.
    /// </summary>
    /// <param name="targetViewModel">The target view model.</param>
    /// <param name="remainingDragViewModels">contains the view models that have not been handled
    /// yet.</param>
    /// <param name="dragDropType">The DragDropType.</param>
    public virtual ViewModel CreateDialogForDropBelow(
      ViewModel targetViewModel,
      List<ViewModel> remainingDragViewModels,
      DragDropType dragDropType)
    {
      return null;
    }

    #endregion IViewModelDropWithDialogExtension

    #region Override IViewModelDropExtension

    /// <inheritdoc/>
    public override void DropOn(TargetViewModelType targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // This path has no dialog, so a null dialog model is passed. An override of
      // ProcessDialogResultOfDropOn must accept a null first argument.
      this.ProcessDialogResultOfDropOn(
          null,
          targetViewModel,
          ref remainingDragViewModels,
          dropType);
    }

    /// <inheritdoc/>
    public override void DropAbove(TargetViewModelType targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // A null dialog model is passed here as well; ProcessDialogResultOfDropAbove must cope with
      // it.
      this.ProcessDialogResultOfDropAbove(
          null,
          targetViewModel,
          ref remainingDragViewModels,
          dropType);
    }

    /// <inheritdoc/>
    public override void DropBelow(TargetViewModelType targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // A null dialog model is passed here as well; ProcessDialogResultOfDropBelow must cope with
      // it.
      this.ProcessDialogResultOfDropBelow(
          null,
          targetViewModel,
          ref remainingDragViewModels,
          dropType);
    }

    #endregion Override IViewModelDropExtension

    #region Remove IViewModelDropExtension functions that are not needed

    /// <summary>
    /// The implementation of this method must handle all remaining drag view models or remove
    /// items from the list.
    /// When the dialog is cancelled the remaing drag view models will be removed automatically from
    /// the list after this method has been executed.
    /// This is possible because the list is given by reference to the method for modification.
    /// This method should handle the drop dialog if necessary.
    /// </summary>
    void IViewModelDropExtension.ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // The plain interface path does no drop at all: it only removes the handled items, so real
      // drops go through the dialog interface.
      this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
    }

    /// <summary>
    /// The implementation of this method must handle all remaining drag view models or remove
    /// items from the list.
    /// When the dialog is cancelled the remaing drag view models will be removed automatically from
    /// the list after this method has been executed.
    /// This is possible because the list is given by reference to the method for modification.
    /// This method should handle the drop dialog if necessary.
    /// </summary>
    void IViewModelDropExtension.ExecuteDropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // Only removes the handled items; the drop above itself runs through the dialog interface.
      this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
    }

    /// <summary>
    /// The implementation of this method must handle all remaining drag view models or remove
    /// items from the list.
    /// When the dialog is cancelled the remaing drag view models will be removed automatically from
    /// the list after this method has been executed.
    /// This is possible because the list is given by reference to the method for modification.
    /// This method should handle the drop dialog if necessary.
    /// </summary>
    void IViewModelDropExtension.ExecuteDropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // Only removes the handled items; the drop below itself runs through the dialog interface.
      this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
    }

    /// <summary>
    /// Checks if the 'Confirm' The 'Confirm' button in the navigation dialog should be enabled or
    /// not. If overridden in a sub class, it is guaranteed (by the dialog) that the last parameter is
    /// not <c>null</c> on calls since one of the first two conditions is fulfilled
    /// (<c>IsConfirmButtonEnabled() == true</c> OR <c>(Dialog.Settings != null)</c>).
    /// </summary>
    /// <returns>True if confirm button is enabled, false otherwise.</returns>
    /// <remarks>
    /// NOTE: This function must always return false because this function is never used as for
    /// extensions with an navigation dialog. The function is implemented in a sub class where the confirm button needs to be determined.
    /// </remarks>
    public override Boolean IsConfirmEnabled(
      ViewModel targetViewModel,
      List<ViewModel> remainingDragViewModels,
      DragDropLocation dragDropPosition,
      DragDropType dropType)
    {
      // Always false here, so the confirm button stays disabled unless a subclass overrides this.
      return false;
    }

    #endregion Remove IViewModelDropExtension functions that are not needed
  }
}
