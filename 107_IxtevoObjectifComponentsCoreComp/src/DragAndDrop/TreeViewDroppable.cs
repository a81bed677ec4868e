/*
 * Base class for a drop rule tied to one dragged view-model type. It reports that type through
 * AcceptedDragViewModelType and routes the untyped ITreeViewDroppable checks (above, below, on) to
 * the typed abstract versions by casting.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    public abstract class TreeViewDroppable<DragViewModelType> : ITreeViewDroppable, IViewModelExtension
        where DragViewModelType : ViewModel
    {
        /// <summary>
        /// TreeViewDragDropService matches on this exact type, so the casts below succeed for every
        /// droppable it returns.
        /// </summary>
        public Type AcceptedDragViewModelType => typeof(DragViewModelType);

        public abstract bool IsDroppableAbove(DragViewModelType dragViewModel, ViewModel targetViewModel);

        public abstract bool IsDroppableBelow(DragViewModelType dragViewModel, ViewModel targetViewModel);

        public abstract bool IsDroppableOn(DragViewModelType dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// The cast throws InvalidCastException if a caller passes a non-null view model of another
        /// type directly.
        /// </summary>
        bool ITreeViewDroppable.IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel)
            => IsDroppableAbove((DragViewModelType)dragViewModel, targetViewModel);

        bool ITreeViewDroppable.IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel)
            => IsDroppableBelow((DragViewModelType)dragViewModel, targetViewModel);

        bool ITreeViewDroppable.IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel)
            => IsDroppableOn((DragViewModelType)dragViewModel, targetViewModel);
    }
}
