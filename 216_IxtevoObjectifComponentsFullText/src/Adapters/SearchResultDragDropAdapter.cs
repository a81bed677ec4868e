/*
 * Collects the view models selected in a search-result list box into the drag parameters when a
 * drag starts. It also resolves a drop target from the data context of the element under the
 * pointer. Both overrides feed the base drag-drop adapter's state machine.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml.Adapters
{
	public class SearchResultDragDropAdapter : ExtendableDragDropAdapter
	{
		/// <summary>
		/// DragViewModels is filled only when the original source is a ListBox; any other source
		/// keeps what the base parameters hold.
		/// </summary>
		protected override BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
		{
			var parameters = (ExtendableDragDropStateMachine.ViewMouseMoveEventParams)base.CreateMouseMoveParams(sender, e);

			if (e.OriginalSource is ListBox)
			{
				var listBox = (ListBox)e.OriginalSource;
				var dragViewModels = new List<ViewModel>();

				foreach (var item in listBox.SelectedItems)
				{
					var viewModel = item as ViewModel;
					if (viewModel == null) continue;
					// Items that are not ViewModels are skipped, and so are repeats, so each
					// selected view model is dragged once.
					if (dragViewModels.Contains(viewModel)) continue;

					dragViewModels.Add(viewModel);
				}

				parameters.DragViewModels = dragViewModels;
			}

			return parameters;
		}

		protected override ViewModel GetTargetViewModel(RoutedEventArgs e)
		{
			var founded = e.OriginalSource as FrameworkElement;
			if (founded == null)
				return null;

			return founded.DataContext as ViewModel;
		}
	}
}
