/*
 * Provides one shared routed UI command that opens the feedback dialog from any FrameworkElement
 * and reports a localized error if the dialog cannot be shown.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Commands
{
  public class ShowFeedbackDialogCommand
  {
    private static readonly RoutedUICommand _showFeedbackDialogCommand;

    public static RoutedUICommand Instance
    {
      get { return _showFeedbackDialogCommand; }
    }

    static ShowFeedbackDialogCommand()
    {
      _showFeedbackDialogCommand = new RoutedUICommand("ShowFeedbackDialog", "ShowFeedbackDialog", typeof(ShowFeedbackDialogCommand));

      // A class binding on FrameworkElement lets every element handle the command without its own
      // CommandBinding; the static constructor registers it once, before Instance is first read.
      CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
                                                 new CommandBinding(_showFeedbackDialogCommand, Executed, CanExecute));
    }
    
    private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // The command can always execute.
      e.CanExecute = true;
    }

    private static void Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        var feedbackDialog = new FeedbackDialog();
        // Show opens the dialog without blocking; any exception from creating or showing it is
        // caught and becomes a GeneralError built from the localized message key.
        feedbackDialog.Show();
      }
      catch (Exception)
      {
        var errorMessage = MessageBuilder.Instance.BuildMessage("CoreComponent_Exceptions_CannotShowFeedbackForm");
        ErrorProvider.Instance.AddError(new GeneralError(errorMessage, ""));
      }
    }
  }
}
