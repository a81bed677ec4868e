/*
 * Defines an always-enabled routed UI command, bound once to every FrameworkElement, that finds
 * the ServiceManagerWindow the command came from and asks its ServiceManagerWindowModel to
 * refresh. Refresh is internal, so other code can run the same lookup and refresh without routing
 * a command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class RefreshCommand
	{
		private static readonly RoutedUICommand _refreshCommand;

		public static RoutedUICommand Instance => _refreshCommand;

		static RefreshCommand()
		{
			_refreshCommand = new RoutedUICommand("Refresh", "Refresh", typeof(RefreshCommand));
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_refreshCommand, Executed, CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Refresh(sender);
		}

		internal static void Refresh(object sender)
		{
			// Exceptions from the window lookup or from viewModel.Refresh are caught and
			// discarded, so a failed refresh leaves the window as it was and shows no message.
			try
			{
				// The sender may be the window or any element nested in it. If neither resolves to
				// a ServiceManagerWindow, or its DataContext is another type, nothing is
				// refreshed.
				if ((sender as ServiceManagerWindow ?? UiHelper.TryFindParent<Window>(sender as DependencyObject)) is
						ServiceManagerWindow window)
				{
					if (!(window.DataContext is ServiceManagerWindowModel viewModel))
					{
						return;
					}

					viewModel.Refresh();
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
