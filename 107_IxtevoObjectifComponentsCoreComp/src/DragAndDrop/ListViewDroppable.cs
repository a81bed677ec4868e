using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
	/// <summary>
	/// Created drop behavior for a specific View Model <see cref="DragViewModelType"/>.
	/// </summary>
	/// <typeparam name="DragViewModelType"></typeparam>
	public abstract class ListViewDroppable<DragViewModelType> : IListViewDroppable
		where DragViewModelType : ViewModel
	{
		/// <summary>
		/// Called while dragging over. This determines if can drop <paramref name="dragViewModel"></paramref> above <paramref name="targetViewModel"></paramref>.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		/// <returns>true - if can drop above; otherwise - false. Prevent individual drop.</returns>
		public abstract bool IsDroppableAbove(DragViewModelType dragViewModel, ViewModel targetViewModel);

		/// <summary>
		/// Called while dragging over. This determines if can drop <paramref name="dragViewModel"></paramref> below <paramref name="targetViewModel"></paramref>.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		/// <returns>true - if can drop below; otherwise - false. Prevent individual drop.</returns>
		public abstract bool IsDroppableBelow(DragViewModelType dragViewModel, ViewModel targetViewModel);

		/// <summary>
		/// <inheritdoc cref="IListViewDroppable.IsDroppableAbove"/>
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		bool IListViewDroppable.IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel)
		{
			// The cast is a hard cast, so an object of another type throws InvalidCastException
			// here; callers are expected to pick this droppable only when
			// AcceptedDragViewModelType matches the dragged view model.
			var castedDragViewModel = (DragViewModelType)dragViewModel;
			return IsDroppableAbove(castedDragViewModel, targetViewModel);
		}

		/// <summary>
		/// <inheritdoc cref="IListViewDroppable.IsDroppableBelow"/>
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		bool IListViewDroppable.IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel)
		{
			// Same hard cast as the above check; a mismatched drag view model throws rather than
			// returning false.
			var castedDragViewModel = (DragViewModelType)dragViewModel;
			return IsDroppableBelow(castedDragViewModel, targetViewModel);
		}

		/// <summary>
		/// Called before drag drop is starting. Provides opportunity to prepare <paramref name="dragViewModel"></paramref> before drop occured.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		public virtual void OnBeforeDrop(DragViewModelType dragViewModel, ViewModel targetViewModel)
		{
		}

		/// <summary>
		/// <inheritdoc cref="IListViewDroppable.OnBeforeDrop"/>
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		void IListViewDroppable.OnBeforeDrop(ViewModel dragViewModel, ViewModel targetViewModel)
		{
			// Hard cast before the typed hook; the default typed hook does nothing, so overriding
			// it is optional.
			var castedDragViewModel = (DragViewModelType)dragViewModel;
			OnBeforeDrop(castedDragViewModel, targetViewModel);
		}

		/// <summary>
		/// Called after <paramref name="dragViewModel"></paramref> is dropped. Provides opportunity to clear/finish <paramref name="dragViewModel"></paramref> after drop is occured.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		public virtual void OnAfterDrop(DragViewModelType dragViewModel, ViewModel targetViewModel)
		{
		}

		/// <summary>
		/// <inheritdoc cref="IListViewDroppable.OnAfterDrop"/>
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		void IListViewDroppable.OnAfterDrop(ViewModel dragViewModel, ViewModel targetViewModel)
		{
			// Hard cast before the typed hook; this runs after the drop, so an exception here
			// surfaces after the list has already changed.
			var castedDragViewModel = (DragViewModelType)dragViewModel;
			OnAfterDrop(castedDragViewModel, targetViewModel);
		}

		/// <summary>
		/// <inheritdoc cref="IListViewDroppable.AcceptedDragViewModelType"/>
		/// </summary>
		public Type AcceptedDragViewModelType => typeof(DragViewModelType);
	}
}
