/*
 * Defines a routed command that opens TestMailConfigurationDialog modally over the
 * ServiceConfigurationDialogModel found in the sender's DataContext. It first clears that model's
 * previous test result so old output is not shown. The dialog shares the same model, so results
 * that TestMailConfigurationCommand writes to MailConfigurationTestingResult appear in it.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class ShowTestMailConfigurationCommand
	{
		private static readonly RoutedUICommand _showTestMailConfigurationCommand;

		public static RoutedUICommand Instance
		{
			get { return _showTestMailConfigurationCommand; }
		}

		static ShowTestMailConfigurationCommand()
		{
			_showTestMailConfigurationCommand = new RoutedUICommand("ShowTestMailConfiguration",
				                                                        "ShowTestMailConfiguration",
				                                                        typeof (ShowTestMailConfigurationCommand));
			// Bound at class level on FrameworkElement, so any element can raise the command
			// without its own binding.
			CommandManager.RegisterClassCommandBinding(typeof (FrameworkElement),
				                                           new CommandBinding(_showTestMailConfigurationCommand,
				                                                              BeginExecute,
				                                                              CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
		{
			// Returns quietly when the sender is not a FrameworkElement or its DataContext is not
			// the expected model.
			var _sender = sender as FrameworkElement;
			if (_sender == null)
				return;

			var dialogViewModel = _sender.DataContext as ServiceConfigurationDialogModel;
			if (dialogViewModel == null)
				return;

			dialogViewModel.MailConfigurationTestingResult = string.Empty;

			var testWindow = new TestMailConfigurationDialog
			                 	{
			                 		DataContext = dialogViewModel,
			                 		Owner = _sender.TryFindParent<Window>()
			                 	};

			// Blocks until the dialog closes; its result is not used.
			testWindow.ShowDialog();
		}
	}
}
