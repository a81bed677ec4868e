/*
 * Code-behind for the form control resources. A left click on a state cell opens a state selection
 * menu for the clicked query enum property, and a hyperlink request opens the link's address. The
 * click handler is public and static so other code can reuse it with its own function for building
 * the menu commands; the cell's own handler passes null for that function.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaResources;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Windows.Navigation;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
	/// <summary>
	/// Interaction logic for FormControlResources.xaml
	/// </summary>
	public partial class FormControlResources
	{
		private void StateWithPositionGridViewColumnCellTemplate_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			QueryStateSelectionMenuOpeningEventHandler(sender, e, null);
		}
		public static void QueryStateSelectionMenuOpeningEventHandler(object sender, MouseButtonEventArgs e, Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction)
		{
			Grid grid = sender as Grid;
			if (grid == null)
			{
				return;
			}

			QueryEnumPropertyViewModel vm = grid.DataContext as QueryEnumPropertyViewModel;
			if (vm == null || vm.IsReadOnly)
			{
				return;
			}

			FormDialogModel currentFormViewModel = vm.TopMostViewModel as FormDialogModel;
			// currentFormViewModel is null, if the OutlineWindow is open, that means it is in EnumsEditor 
			// (no need to do extra checks here, because "check in" for example is only possible in OutlineWindow and not in EnumsEditor)
			if (currentFormViewModel != null && currentFormViewModel.IsReadOnly)
			{
				return;
			}

			var element = e.OriginalSource as DependencyObject;
			if (element == null)
			{
				return;
			}

			// The click source must also be a FrameworkElement, because the menu is created
			// through an extension on that type. A click on an element that is only a
			// DependencyObject stops here without a menu.
			var eventArgs = e.OriginalSource as FrameworkElement;
			if (eventArgs == null)
			{
				return;
			}

			eventArgs.CreateStateSelectionMenu(
				element,
				vm,
				vm.Key,
				@"FormsChangeStateDynamicCommandExtension",
				customFunction);

			// Marking the event handled stops the mouse-down from routing further once the menu
			// has been requested.
			e.Handled = true;
		}
		
		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				// Any failure while opening the link is reported to the error provider instead of
				// escaping the navigation handler.
				LinkControlHelper.TryOpenCurrentLink(e.Uri.OriginalString);
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}
	}
}
