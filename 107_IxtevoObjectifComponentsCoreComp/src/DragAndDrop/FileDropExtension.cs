using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
	/// <summary>
	/// Provides ability to create custom file drop behavior.
	/// </summary>
	/// <typeparam name="TargetViewModelType"></typeparam>
	public abstract class FileDropExtension<TargetViewModelType> : IFileDropExtension
		where TargetViewModelType : ViewModel
	{
		/// <summary>
		/// Indicates wether <see cref="DropOn(TargetViewModelType, ref List{string}, DragDropType)"/> is allowed with specified <paramref name="targetViewModel"/>.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		public abstract bool CanDropOn(ViewModel targetViewModel);

		/// <summary>
		/// This priority allows to work with different drag drop extensions for <paramref name="targetViewModel"/> type.
		/// </summary>
		/// <remarks>
		/// Greater value - Greater priority of extension.
		/// If 2 extensions work with the same <paramref name="targetViewModel"/> and priority is 1 vs -1, the first extension with priority of 1 will be used to process drop.
		/// </remarks>
		public virtual int Priority => 0;

		/// <summary>
		/// Indicates that this droppable is independent of session context.
		/// </summary>
		public virtual bool IsSessionContextIndependent => true;

		/// <summary>
		/// <inheritdoc cref="IFileDropExtension.CanDropOn"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		bool IFileDropExtension.CanDropOn(ViewModel targetViewModel)
		{
			// No cast here, so CanDropOn receives any target type and must check it itself.
			return CanDropOn(targetViewModel);
		}

		/// <summary>
		/// <inheritdoc cref="IFileDropExtension.DropOn"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="remainingDragFiles"></param>
		/// <param name="dropType"></param>
		void IFileDropExtension.DropOn(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
		{
			// Hard cast; a target not of TargetViewModelType throws InvalidCastException.
			var castedTargetViewModel = (TargetViewModelType)targetViewModel;
			// remainingDragFiles is passed by ref so an override can replace or trim the list of
			// files still to handle.
			DropOn(castedTargetViewModel, ref remainingDragFiles, dropType);
		}

		/// <summary>
		/// <inheritdoc cref="IFileDropExtension.DropBelow"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="remainingDragFiles"></param>
		/// <param name="dropType"></param>
		void IFileDropExtension.DropBelow(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
		{
			var castedTargetViewModel = (TargetViewModelType)targetViewModel;
			DropBelow(castedTargetViewModel, ref remainingDragFiles, dropType);
		}

		/// <summary>
		/// <inheritdoc cref="IFileDropExtension.DropAbove"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="remainingDragFiles"></param>
		/// <param name="dropType"></param>
		void IFileDropExtension.DropAbove(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
		{
			var castedTargetViewModel = (TargetViewModelType)targetViewModel;
			DropAbove(castedTargetViewModel, ref remainingDragFiles, dropType);
		}

		/// <summary>
		/// Processes the drop action.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="remainingDragFiles"></param>
		/// <param name="dropType"></param>
		public virtual void DropOn(TargetViewModelType targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
		{
		}

		/// <summary>
		/// Processes the drop below action.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="remainingDragFiles"></param>
		/// <param name="dropType"></param>
		public virtual void DropBelow(TargetViewModelType targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
		{
		}

		/// <summary>
		/// Processes the drop above action.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="remainingDragFiles"></param>
		/// <param name="dropType"></param>
		public virtual void DropAbove(TargetViewModelType targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
		{
		}

		/// <summary>
		/// <inheritdoc cref="IDropExtension.AcceptedTargetViewModelType"/>
		/// </summary>
		public Type AcceptedTargetViewModelType => typeof(TargetViewModelType);
	}
}
