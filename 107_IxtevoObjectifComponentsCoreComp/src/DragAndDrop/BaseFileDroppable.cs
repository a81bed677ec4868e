using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
	/// <summary>
	/// Provides base of <see cref="IFileDroppable"/> for specified <see cref="TargetViewModelType"/>.
	/// </summary>
	/// <typeparam name="TargetViewModelType"></typeparam>
	public abstract class BaseFileDroppable<TargetViewModelType> : IFileDroppable
		where TargetViewModelType : ViewModel
	{
		/// <summary>
		/// <inheritdoc cref="IFileDroppable.IsDroppableAbove"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="fileOrDirectory"></param>
		/// <returns></returns>
		public virtual bool IsDroppableAbove(TargetViewModelType targetViewModel, string fileOrDirectory)
		{
			// Every position defaults to refusing, so a subclass enables only the ones it
			// overrides.
			return false;
		}

		/// <summary>
		/// <inheritdoc cref="IFileDroppable.IsDroppableBelow"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="fileOrDirectory"></param>
		/// <returns></returns>
		public virtual bool IsDroppableBelow(TargetViewModelType targetViewModel, string fileOrDirectory)
		{
			return false;
		}

		/// <summary>
		/// <inheritdoc cref="IFileDroppable.IsDroppableOn"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="fileOrDirectory"></param>
		/// <returns></returns>
		public virtual bool IsDroppableOn(TargetViewModelType targetViewModel, string fileOrDirectory)
		{
			return false;
		}

		/// <summary>
		/// <inheritdoc cref="IFileDroppable.IsDroppableAbove"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="fileOrDirectory"></param>
		/// <returns></returns>
		bool IFileDroppable.IsDroppableAbove(ViewModel targetViewModel, string fileOrDirectory)
		{
			// Hard cast; a target of another type throws instead of returning false.
			var castedTargetViewModel = (TargetViewModelType)targetViewModel;
			return IsDroppableAbove(castedTargetViewModel, fileOrDirectory);
		}

		/// <summary>
		/// <inheritdoc cref="IFileDroppable.IsDroppableBelow"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="fileOrDirectory"></param>
		/// <returns></returns>
		bool IFileDroppable.IsDroppableBelow(ViewModel targetViewModel, string fileOrDirectory)
		{
			var castedTargetViewModel = (TargetViewModelType)targetViewModel;
			return IsDroppableBelow(castedTargetViewModel, fileOrDirectory);
		}

		/// <summary>
		/// <inheritdoc cref="IFileDroppable.IsDroppableOn"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="fileOrDirectory"></param>
		/// <returns></returns>
		bool IFileDroppable.IsDroppableOn(ViewModel targetViewModel, string fileOrDirectory)
		{
			var castedTargetViewModel = (TargetViewModelType)targetViewModel;
			return IsDroppableOn(castedTargetViewModel, fileOrDirectory);
		}

		/// <summary>
		/// <inheritdoc cref="IDropExtension.AcceptedTargetViewModelType"/>
		/// </summary>
		public Type AcceptedTargetViewModelType => typeof(TargetViewModelType);

		/// <summary>
		/// Provides ability to drop files on global scope and session scope.
		/// </summary>
		/// <remarks>
		/// If false, only global scope are available for drop.
		/// </remarks>
		public virtual bool IsSessionContextIndependent => false;
	}
}
