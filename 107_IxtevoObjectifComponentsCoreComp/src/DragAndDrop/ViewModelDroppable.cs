using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
  /// <summary>
  /// Provides functions to check whether a drag <see cref="ViewModel"/> of the type <typeparamref name="DragViewModelType"/> can
  /// be dropped onto a target <see cref="ViewModel"/> of the type <typeparamref name="TargetViewModelType"/>.
  /// </summary>
  /// <typeparam name="DragViewModelType">The accepted type of the drag <see cref="ViewModel"/>.</typeparam>
  /// <typeparam name="TargetViewModelType">The accepted type of the target <see cref="ViewModel"/>.</typeparam>
  public abstract class ViewModelDroppable<DragViewModelType, TargetViewModelType> : IViewModelDroppable
    where DragViewModelType : ViewModel
    where TargetViewModelType : ViewModel
  {
    #region Public functions

    /// <inheritdoc/>
    public virtual Boolean IsDraggable(DragViewModelType dragViewModel, DragDropType dropType)
    {
      return false;
    }

    /// <inheritdoc/>
    public virtual Boolean IsDroppableAbove(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
    {
      return false;
    }

    /// <inheritdoc/>
    public virtual Boolean IsDroppableBelow(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
    {
      return false;
    }

    /// <inheritdoc/>
    public virtual Boolean IsDroppableOn(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
    {
      return false;
    }

    /// <inheritdoc/>
    Boolean IViewModelDroppable.IsDraggable(ViewModel dragViewModel, DragDropType dropType)
    {
      // A drag view model whose entity is already deleted is never draggable, whatever the typed
      // override returns; this check runs before the cast, so no override sees deleted items.
      if (dragViewModel.ViewModelState == ViewModelState.Deleted)
        return false;

      // This cast is outside any try block, so a view model of another type throws
      // InvalidCastException to the caller, unlike the drop checks below, which log and return
      // false.
      DragViewModelType castedDragViewModel = (DragViewModelType)dragViewModel;
      return this.IsDraggable(castedDragViewModel, dropType);
    }

    /// <inheritdoc/>
    Boolean IViewModelDroppable.IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // Any exception from the casts, the rights checks or the typed override is logged and turned
      // into false, so a failing check only hides the drop target instead of breaking the drag.
      try
      {
        DragViewModelType castedDragViewModel = (DragViewModelType)dragViewModel;
        TargetViewModelType castedTargetViewModel = (TargetViewModelType)targetViewModel;

        // The rights checks run before the typed override, so an override only decides among drops
        // the access rules already allow. Drop types other than Move and Copy skip both checks and
        // go straight to the override.
        if (dropType == DragDropType.Move && !this.CanExecuteDropOnMoveAbove(dragViewModel, castedTargetViewModel, dropType))
          return false;

        if (dropType == DragDropType.Copy && !this.CanExecuteDropOnCopyAbove(dragViewModel, castedTargetViewModel, dropType))
          return false;

        // The typed override returns false by default, so a subclass must override it to allow any
        // drop above.
        return this.IsDroppableAbove(castedDragViewModel, castedTargetViewModel, dropType);
      }
      catch (Exception e)
      {
        ErrorProvider.Instance.LogError(e.Message, e);
        return false;
      }
    }

    /// <inheritdoc/>
    Boolean IViewModelDroppable.IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      try
      {
        DragViewModelType castedDragViewModel = (DragViewModelType)dragViewModel;
        TargetViewModelType castedTargetViewModel = (TargetViewModelType)targetViewModel;

        // Same order as for drop above: Move and Copy rights first, then the typed override; any
        // other drop type is only checked by the override.
        if (dropType == DragDropType.Move && !this.CanExecuteDropOnMoveBelow(dragViewModel, castedTargetViewModel, dropType))
          return false;

        if (dropType == DragDropType.Copy && !this.CanExecuteDropOnCopyBelow(dragViewModel, castedTargetViewModel, dropType))
          return false;

        // The typed override returns false by default, so a subclass must override it to allow any
        // drop below.
        return this.IsDroppableBelow(castedDragViewModel, castedTargetViewModel, dropType);
      }
      catch (Exception e)
      {
        ErrorProvider.Instance.LogError(e.Message, e);
        return false;
      }
    }

    /// <inheritdoc/>
    Boolean IViewModelDroppable.IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      try
      {
        DragViewModelType castedDragViewModel = (DragViewModelType)dragViewModel;
        TargetViewModelType castedTargetViewModel = (TargetViewModelType)targetViewModel;

        // Same order as the other positions: Move and Copy rights first, then the typed override;
        // any other drop type is only checked by the override.
        if (dropType == DragDropType.Move && !this.CanExecuteDropOnMove(dragViewModel, castedTargetViewModel, dropType))
          return false;

        if (dropType == DragDropType.Copy && !this.CanExecuteDropOnCopy(dragViewModel, castedTargetViewModel, dropType))
          return false;

        // The typed override returns false by default, so a subclass must override it to allow any
        // drop onto the target.
        return this.IsDroppableOn(castedDragViewModel, castedTargetViewModel, dropType);
      }
      catch (Exception e)
      {
        ErrorProvider.Instance.LogError(e.Message, e);
        return false;
      }
    }

    #endregion Public functions

    #region IViewModelDroppable

    /// <inheritdoc/>
    public Type AcceptedDragViewModelType
    {
      get
      {
        // Exposes the generic argument at run time, so callers can choose this droppable by type
        // before calling the untyped members, whose casts fail for other types.
        return typeof(DragViewModelType);
      }
    }

    public Type AcceptedTargetViewModelType
    {
      get
      {
        return typeof(TargetViewModelType);
      }
    }

    /// <inheritdoc/>
    public virtual Boolean IsCopyAllowed
    {
      get
      {
        return false;
      }
    }

    /// <inheritdoc/>
    public virtual Boolean IsLinkAllowed
    {
      get
      {
        return false;
      }
    }

    /// <inheritdoc/>
    public virtual Boolean IsMultiDropAllowed
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// False by default; what a true value changes is decided by the code that reads this property.
    /// </summary>
    public virtual Boolean IsSessionContextIndependent
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Empty by default: the iterator yields no entity types unless a subclass overrides it.
    /// </summary>
    public virtual IEnumerable<String> AllowedContextIndependentEntityTypes
    {
      get
      {
        yield break;
      }
    }

    #endregion IViewModelDroppable

    #region protected CanExecute-Functions

    /// <summary>
    /// Checks, by using the following functions, whether all conditions are fulfilled to execute
    /// the drop operation as copy:
    /// <list type="bullet">
    ///   <item><see cref="IsContextValidForCopyOperation"/></item>
    ///   <item><see cref="GetRequiredDragViewModelAccessKindForCopy"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasDragViewModelFunctionalScopeRightForCopy"/></item>
    ///   <item><see cref="GetRequiredTargetViewModelAccessKindForCopy"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasTargetViewModelFunctionalScopeRightForCopy"/></item>
    /// </list>
    /// </summary>
    protected virtual Boolean CanExecuteDropOnCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // Copy is checked against the context first: drag and target need non-null entity ids with
      // the same context id, or nothing else is asked. Move has no such check.
      if (!this.IsContextValidForCopyOperation(dragViewModel, castedTargetViewModel))
        return false;

      // Drag view model functions
      if (!dragViewModel.HasAccessKind(this.GetRequiredDragViewModelAccessKindForCopy(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      // Evaluated in order and stops at the first false, so later checks, and any costly
      // overrides, run only when the earlier ones pass.
      if (!this.HasDragViewModelFunctionalScopeRightForCopy(dragViewModel, castedTargetViewModel, dropType))
        return false;

      // Target view model functions
      if (!castedTargetViewModel.HasAccessKind(this.GetRequiredTargetViewModelAccessKindForCopy(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasTargetViewModelFunctionalScopeRightForCopy(dragViewModel, castedTargetViewModel, dropType))
        return false;

      // Reached only when the context, both access kinds and both functional scope checks all
      // pass.
      return true;
    }

    /// <summary>
    /// Checks, by using the following functions, whether all conditions are fulfilled to execute
    /// the drop operation as copy:
    /// <list type="bullet">
    ///   <item><see cref="IsContextValidForCopyOperation"/></item>
    ///   <item><see cref="GetRequiredDragViewModelAccessKindForCopyAbove"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasDragViewModelFunctionalScopeRightForCopyAbove"/></item>
    ///   <item><see cref="GetRequiredTargetViewModelAccessKindForCopyAbove"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasTargetViewModelFunctionalScopeRightForCopyAbove"/></item>
    /// </list>
    /// </summary>
    protected virtual Boolean CanExecuteDropOnCopyAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // Same chain as the plain copy check, but every step calls its Above override, so a subclass
      // can set rules for this position alone.
      if (!this.IsContextValidForCopyOperation(dragViewModel, castedTargetViewModel))
        return false;

      // Drag view model functions
      if (!dragViewModel.HasAccessKind(this.GetRequiredDragViewModelAccessKindForCopyAbove(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasDragViewModelFunctionalScopeRightForCopyAbove(dragViewModel, castedTargetViewModel, dropType))
        return false;

      // Target view model functions
      if (!castedTargetViewModel.HasAccessKind(this.GetRequiredTargetViewModelAccessKindForCopyAbove(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasTargetViewModelFunctionalScopeRightForCopyAbove(dragViewModel, castedTargetViewModel, dropType))
        return false;

      return true;
    }

    /// <summary>
    /// Checks, by using the following functions, whether all conditions are fulfilled to execute
    /// the drop operation as copy:
    /// <list type="bullet">
    ///   <item><see cref="IsContextValidForCopyOperation"/></item>
    ///   <item><see cref="GetRequiredDragViewModelAccessKindForCopyBelow"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasDragViewModelFunctionalScopeRightForCopyBelow"/></item>
    ///   <item><see cref="GetRequiredTargetViewModelAccessKindForCopyBelow"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasTargetViewModelFunctionalScopeRightForCopyBelow"/></item>
    /// </list>
    /// </summary>
    protected virtual Boolean CanExecuteDropOnCopyBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // Same chain as the plain copy check, but every step calls its Below override, so a subclass
      // can set rules for this position alone.
      if (!this.IsContextValidForCopyOperation(dragViewModel, castedTargetViewModel))
        return false;

      // Drag view model functions
      if (!dragViewModel.HasAccessKind(this.GetRequiredDragViewModelAccessKindForCopyBelow(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasDragViewModelFunctionalScopeRightForCopyBelow(dragViewModel, castedTargetViewModel, dropType))
        return false;

      // Target view model functions
      if (!castedTargetViewModel.HasAccessKind(this.GetRequiredTargetViewModelAccessKindForCopyBelow(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasTargetViewModelFunctionalScopeRightForCopyBelow(dragViewModel, castedTargetViewModel, dropType))
        return false;

      return true;
    }

    /// <summary>
    /// Checks, by using the following functions, whether all conditions are fulfilled to execute
    /// the drop operation as move:
    /// <list type="bullet">
    ///   <item><see cref="GetRequiredDragViewModelAccessKindForMove"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasDragViewModelFunctionalScopeRightForMove"/></item>
    ///   <item><see cref="GetRequiredTargetViewModelAccessKindForMove"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasTargetViewModelFunctionalScopeRightForMove"/></item>
    /// </list>
    /// </summary>
    protected virtual Boolean CanExecuteDropOnMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // Drag view model functions
      if (!dragViewModel.HasAccessKind(this.GetRequiredDragViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      // No context check here: a move is allowed across contexts as long as both view models have
      // the access kind and scope rights.
      if (!this.HasDragViewModelFunctionalScopeRightForMove(dragViewModel, castedTargetViewModel, dropType))
        return false;

      // Target view model functions
      if (!castedTargetViewModel.HasAccessKind(this.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasTargetViewModelFunctionalScopeRightForMove(dragViewModel, castedTargetViewModel, dropType))
        return false;

      return true;
    }

    /// <summary>
    /// Checks, by using the following functions, whether all conditions are fulfilled to execute
    /// the drop operation as move:
    /// <list type="bullet">
    ///   <item><see cref="GetRequiredDragViewModelAccessKindForMoveAbove"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasDragViewModelFunctionalScopeRightForMoveAbove"/></item>
    ///   <item><see cref="GetRequiredTargetViewModelAccessKindForMoveAbove"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasTargetViewModelFunctionalScopeRightForMoveAbove"/></item>
    /// </list>
    /// </summary>
    protected virtual Boolean CanExecuteDropOnMoveAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // Drag view model functions
      if (!dragViewModel.HasAccessKind(this.GetRequiredDragViewModelAccessKindForMoveAbove(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      // Same chain as the plain move check, but with the Above overrides.
      if (!this.HasDragViewModelFunctionalScopeRightForMoveAbove(dragViewModel, castedTargetViewModel, dropType))
        return false;

      // Target view model functions
      if (!castedTargetViewModel.HasAccessKind(this.GetRequiredTargetViewModelAccessKindForMoveAbove(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasTargetViewModelFunctionalScopeRightForMoveAbove(dragViewModel, castedTargetViewModel, dropType))
        return false;

      return true;
    }

    /// <summary>
    /// Checks, by using the following functions, whether all conditions are fulfilled to execute
    /// the drop operation as move:
    /// <list type="bullet">
    ///   <item><see cref="GetRequiredDragViewModelAccessKindForMoveBelow"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasDragViewModelFunctionalScopeRightForMoveBelow"/></item>
    ///   <item><see cref="GetRequiredTargetViewModelAccessKindForMoveBelow"/> and <see cref="ViewModel.HasAccessKind"/></item>
    ///   <item><see cref="HasTargetViewModelFunctionalScopeRightForMoveBelow"/></item>
    /// </list>
    /// </summary>
    protected virtual Boolean CanExecuteDropOnMoveBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // Drag view model functions
      if (!dragViewModel.HasAccessKind(this.GetRequiredDragViewModelAccessKindForMoveBelow(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      // Same chain as the plain move check, but with the Below overrides.
      if (!this.HasDragViewModelFunctionalScopeRightForMoveBelow(dragViewModel, castedTargetViewModel, dropType))
        return false;

      // Target view model functions
      if (!castedTargetViewModel.HasAccessKind(this.GetRequiredTargetViewModelAccessKindForMoveBelow(dragViewModel, castedTargetViewModel, dropType)))
        return false;

      if (!this.HasTargetViewModelFunctionalScopeRightForMoveBelow(dragViewModel, castedTargetViewModel, dropType))
        return false;

      return true;
    }

    #endregion protected CanExecute-Functions

    #region public virtual Get(Drag|Target)ViewModel(AccessKind|FunctionalScopeRight)For(Copy|Move)

    #region Get(Drag|Target)ViewModelAccessKindFor(Copy|Move)

    /// <summary>
    /// Gets the required access kind for the drag view model to execute multi drop copy.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredDragViewModelAccessKindForCopy"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredDragViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // By default Update on the drag view model; the Above and Below variants return the same
      // value unless overridden.
      return this.RequiredDragViewModelAccessKindForCopy;
    }

    /// <summary>
    /// Gets the required access kind for the drag view model to execute multi drop copy.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredDragViewModelAccessKindForCopy"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredDragViewModelAccessKindForCopyAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      return this.RequiredDragViewModelAccessKindForCopy;
    }

    /// <summary>
    /// Gets the required access kind for the drag view model to execute multi drop copy.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredDragViewModelAccessKindForCopy"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredDragViewModelAccessKindForCopyBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      return this.RequiredDragViewModelAccessKindForCopy;
    }

    /// <summary>
    /// Gets the required access kind for the drag view model to execute multi drop move.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredDragViewModelAccessKindForMove"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // By default Move on the drag view model; the Above and Below variants return the same value
      // unless overridden.
      return this.RequiredDragViewModelAccessKindForMove;
    }

    /// <summary>
    /// Gets the required access kind for the drag view model to execute multi drop move.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredDragViewModelAccessKindForMove"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredDragViewModelAccessKindForMoveAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      return this.RequiredDragViewModelAccessKindForMove;
    }

    /// <summary>
    /// Gets the required access kind for the drag view model to execute multi drop move.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredDragViewModelAccessKindForMove"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredDragViewModelAccessKindForMoveBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      return this.RequiredDragViewModelAccessKindForMove;
    }

    /// <summary>
    /// Gets the required access kind for the target view model to execute multi drop copy.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredTargetAccessKindForCopy"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredTargetViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // The target needs Move access even for a copy, because the default returns the same value
      // as for a move.
      return this.RequiredTargetAccessKindForCopy;
    }

    /// <summary>
    /// Gets the required access kind for the target view model to execute multi drop copy.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredTargetAccessKindForCopy"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredTargetViewModelAccessKindForCopyAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return this.RequiredTargetAccessKindForCopy;
    }

    /// <summary>
    /// Gets the required access kind for the target view model to execute multi drop copy.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredTargetAccessKindForCopy"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredTargetViewModelAccessKindForCopyBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return this.RequiredTargetAccessKindForCopy;
    }

    /// <summary>
    /// Gets the required access kind for the target view model to execute multi drop move.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredTargetAccessKindForMove"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      // By default Move on the target; the Above and Below variants return the same value unless
      // overridden.
      return this.RequiredTargetAccessKindForMove;
    }

    /// <summary>
    /// Gets the required access kind for the target view model to execute multi drop move.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredTargetAccessKindForMove"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredTargetViewModelAccessKindForMoveAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return this.RequiredTargetAccessKindForMove;
    }

    /// <summary>
    /// Gets the required access kind for the target view model to execute multi drop move.
    /// By default <see cref="ViewModelDroppable{DragViewModelType, TargetViewModelType}.RequiredTargetAccessKindForMove"/> is returned.
    /// </summary>
    public virtual AccessKind GetRequiredTargetViewModelAccessKindForMoveBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return this.RequiredTargetAccessKindForMove;
    }

    #endregion Get(Drag|Target)ViewModelAccessKindFor(Copy|Move)

    #region Has(Drag|Target)ViewModelFunctionalScopeRightFor(Copy|Move)

    /// <summary>
    /// Checks if the drag view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the drag view model is in a functional scope where it can execute drag drop copy.
    /// <c>False</c> if it can't execute drag drop copy.
    /// </returns>
    public virtual Boolean HasDragViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // All functional scope checks return true by default, so only the access kinds and, for
      // copy, the context limit a drop unless a subclass overrides them.
      return true;
    }

    /// <summary>
    /// Checks if the drag view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the drag view model is in a functional scope where it can execute drag drop copy.
    /// <c>False</c> if it can't execute drag drop copy.
    /// </returns>
    public virtual Boolean HasDragViewModelFunctionalScopeRightForCopyAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the drag view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the drag view model is in a functional scope where it can execute drag drop copy.
    /// <c>False</c> if it can't execute drag drop copy.
    /// </returns>
    public virtual Boolean HasDragViewModelFunctionalScopeRightForCopyBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the drag view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the drag view model is in a functional scope where it can execute drag drop move.
    /// <c>False</c> if it can't execute drag drop move.
    /// </returns>
    public virtual Boolean HasDragViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the drag view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the drag view model is in a functional scope where it can execute drag drop move.
    /// <c>False</c> if it can't execute drag drop move.
    /// </returns>
    public virtual Boolean HasDragViewModelFunctionalScopeRightForMoveAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the drag view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the drag view model is in a functional scope where it can execute drag drop move.
    /// <c>False</c> if it can't execute drag drop move.
    /// </returns>
    public virtual Boolean HasDragViewModelFunctionalScopeRightForMoveBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the target view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the target view model is in a functional scope where it can execute drag drop copy.
    /// <c>False</c> if it can't execute drag drop copy.
    /// </returns>
    public virtual Boolean HasTargetViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the target view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the target view model is in a functional scope where it can execute drag drop copy.
    /// <c>False</c> if it can't execute drag drop copy.
    /// </returns>
    public virtual Boolean HasTargetViewModelFunctionalScopeRightForCopyAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the target view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the target view model is in a functional scope where it can execute drag drop copy.
    /// <c>False</c> if it can't execute drag drop copy.
    /// </returns>
    public virtual Boolean HasTargetViewModelFunctionalScopeRightForCopyBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the target view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the target view model is in a functional scope where it can execute drag drop move.
    /// <c>False</c> if it can't execute drag drop move.
    /// </returns>
    public virtual Boolean HasTargetViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the target view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the target view model is in a functional scope where it can execute drag drop move.
    /// <c>False</c> if it can't execute drag drop move.
    /// </returns>
    public virtual Boolean HasTargetViewModelFunctionalScopeRightForMoveAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    /// <summary>
    /// Checks if the target view model is in a functional scope in which right it can execute drag drop.
    /// By default returns always <c>true</c>.
    /// </summary>
    /// <returns>
    /// <c>True</c> if the target view model is in a functional scope where it can execute drag drop move.
    /// <c>False</c> if it can't execute drag drop move.
    /// </returns>
    public virtual Boolean HasTargetViewModelFunctionalScopeRightForMoveBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return true;
    }

    #endregion Has(Drag|Target)ViewModelFunctionalScopeRightFor(Copy|Move)

    #endregion public virtual Get(Drag|Target)ViewModel(AccessKind|FunctionalScopeRight)For(Copy|Move)

    #region protected properties

    protected AccessKind RequiredDragViewModelAccessKindForCopy
    {
      get
      {
        // A copy asks the drag view model for Update, while a move asks it for Move.
        return AccessKind.Write;
      }
    }

    protected AccessKind RequiredDragViewModelAccessKindForMove
    {
      get
      {
        return AccessKind.Create;
      }
    }

    protected AccessKind RequiredTargetAccessKindForCopy
    {
      get
      {
        // Copy and move both require Move on the target.
        return AccessKind.Create;
      }
    }

    protected AccessKind RequiredTargetAccessKindForMove
    {
      get
      {
        return AccessKind.Create;
      }
    }

    /// <summary>
    /// Checks whether drag and target view model has the same context id. This function should be used / overridden within
    /// the <see cref="CanExecuteDropOnCopy(ViewModel, ViewModel, DragDropType)"/>, <see cref="CanExecuteDropOnCopyAbove(ViewModel, ViewModel, DragDropType)"/>
    /// and <see cref="CanExecuteDropOnCopyBelow(ViewModel, ViewModel, DragDropType)"/> functions.
    /// </summary>
    /// <returns>True if the drag and target view models have the same context id, otherwise false.</returns>
    protected virtual Boolean IsContextValidForCopyOperation(ViewModel dragViewModel, ViewModel targetViewModel)
    {
      // Two null entity ids never match: a view model without an entity id fails, so it can never
      // be copied.
      return dragViewModel.EntityId != null && targetViewModel.EntityId != null && dragViewModel.EntityId.ContextId == targetViewModel.EntityId.ContextId;
    }

    #endregion protected properties
  }
}
