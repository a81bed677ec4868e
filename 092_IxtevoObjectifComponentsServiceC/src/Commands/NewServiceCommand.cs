/*
 * Defines an always-enabled routed UI command. When it is raised from a ServiceManagerWindow, or
 * from an element inside one, it runs ServiceManagerWindowCreateServiceConfigurationCommand
 * against that window and its ServiceManagerWindowModel.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class NewServiceCommand
	{
		private static readonly RoutedUICommand _newServiceCommand;

		public static RoutedUICommand Instance => _newServiceCommand;

		static NewServiceCommand()
		{
			_newServiceCommand = new RoutedUICommand("NewService", "NewService", typeof(RefreshCommand));
			// The binding is registered once as a class binding on FrameworkElement, so any
			// element can handle the command without a local CommandBinding. It exists only after
			// this static constructor has run.
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_newServiceCommand, Executed, CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The sender is the window itself or an element whose parent Window is looked up. Any
			// other sender, or a window of another type, makes the command do nothing.
			if ((sender as ServiceManagerWindow ?? UiHelper.TryFindParent<Window>(sender as DependencyObject)) is ServiceManagerWindow window)
			{
				if (!(window.DataContext is ServiceManagerWindowModel viewModel))
				{
					return;
				}

				new ServiceManagerWindowCreateServiceConfigurationCommand().Execute(window, viewModel);
			}
		}
	}
}
