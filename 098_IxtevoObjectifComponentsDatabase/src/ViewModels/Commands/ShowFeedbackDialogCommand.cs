/*
 * Defines a routed UI command that opens a FeedbackDialog window. The static constructor creates
 * the command and registers a class-level binding on FrameworkElement, so any FrameworkElement can
 * handle it once the type is initialized, which first access to Instance causes. Executed shows
 * the dialog non-modally, and any exception while creating or showing it is caught and ignored.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs;
using System;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.ViewModels.Commands {
    public class ShowFeedbackDialogCommand {
        private static readonly RoutedUICommand _showFeedbackDialogCommand;

        static ShowFeedbackDialogCommand() {
            _showFeedbackDialogCommand = new RoutedUICommand("ShowFeedbackDialog", "ShowFeedbackDialog", typeof(ShowFeedbackDialogCommand));
            // Registers a CommandBinding for the declared/defined class ShowFeedbackDialogCommand.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_showFeedbackDialogCommand, Executed, CanExecute));
        }

        public static RoutedUICommand Instance {
            get { return _showFeedbackDialogCommand; }
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Always executable, so controls bound to this command stay enabled.
            e.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e) {
            try {
                var dialog = new FeedbackDialog();
                dialog.Show();
            } catch (Exception) {
                // ignore
            }
        }
    }
}
