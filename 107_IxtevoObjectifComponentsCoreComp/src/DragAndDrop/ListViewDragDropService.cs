using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
	/// <summary>
	/// Provides ability to reorder list items via drag drop.
	/// </summary>
	public class ListViewDragDropService
	{
		/// <summary>
		/// Provides all listview drag drop extensions with <see cref="ListViewDroppable{DragViewModelType}.AcceptedDragViewModelType"/> that corresponds to the dragViewModel type.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static IEnumerable<IListViewDroppable> GetListViewDroppables(ViewModel dragViewModel)
		{
			// Checked eagerly only when enumeration starts, because this is an iterator method;
			// calling without enumerating never throws.
			if (dragViewModel == null)
				throw new ArgumentNullException(nameof(dragViewModel));

			var viewModelExtensions = ExtensionService.GetViewModelExtensions().OfType<IListViewDroppable>();
			foreach (var viewModelExtension in viewModelExtensions)
			{
				// Exact type equality, not IsAssignableFrom: a droppable written for a base view
				// model is never returned for a derived one, unlike the view model droppables in
				// DragDropExtensions.
				if (viewModelExtension.AcceptedDragViewModelType == dragViewModel.GetType())
					yield return viewModelExtension;
			}
		}
	}
}
