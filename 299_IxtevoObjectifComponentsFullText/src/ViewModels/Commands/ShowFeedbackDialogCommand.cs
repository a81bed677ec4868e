/*
 * Exposes a single routed UI command that opens a feedback dialog. The static constructor creates
 * the command and registers a class command binding on FrameworkElement, so any framework element
 * can handle it once this type is initialised, for example by reading Instance. CanExecute always
 * allows the command. Each execution creates and shows a new FeedbackDialog, and any exception
 * thrown while doing so is swallowed.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Dialogs;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands
{
    public class ShowFeedbackDialogCommand
    {
        private static readonly RoutedUICommand _showFeedbackDialogCommand;

        public static RoutedUICommand Instance => _showFeedbackDialogCommand;

        static ShowFeedbackDialogCommand()
        {
            _showFeedbackDialogCommand = new RoutedUICommand("ShowFeedbackDialog", "ShowFeedbackDialog", typeof(ShowFeedbackDialogCommand));

            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_showFeedbackDialogCommand, Executed, CanExecute));
        }


        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                FeedbackDialog fbDialog = new FeedbackDialog();
                fbDialog.Show();
            }
            catch
            {
            }
        }
    }
}
