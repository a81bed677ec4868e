/*
 * Defines an always-enabled routed UI command, bound once to every FrameworkElement, that creates
 * and shows a new FeedbackDialog each time it runs.
 */
using System.Windows.Input;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Dialogs;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class ShowFeedbackDialogCommand
	{
		private static readonly RoutedUICommand _showFeedbackDialogCommand;

		public static RoutedUICommand Instance => _showFeedbackDialogCommand;

		static ShowFeedbackDialogCommand()
		{
			_showFeedbackDialogCommand = new RoutedUICommand("ShowFeedbackDialog", "ShowFeedbackDialog", typeof(ShowFeedbackDialogCommand));
			CommandManager.RegisterClassCommandBinding(typeof(System.Windows.FrameworkElement), new CommandBinding(_showFeedbackDialogCommand, Executed, CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// No check is made for an already open dialog, so each execution creates another one.
			// Any exception while creating or showing it is caught and discarded.
			try
			{
				var feedbackDialog = new FeedbackDialog();
				feedbackDialog.Show();
			}
			catch
			{
			}
		}

	}
}
