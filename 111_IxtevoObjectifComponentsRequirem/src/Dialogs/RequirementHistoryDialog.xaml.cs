/*
 * Blocks closing of the requirement history dialog while its model reports that a revision command
 * is still working.
 */
using Ixtevo.RiaFramework.RiaXamlView;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Interaktionslogik für RequirementHistoryDialog.xaml
  /// </summary>
  public partial class RequirementHistoryDialog : Window
  {
    #region CTOR

    public RequirementHistoryDialog()
    {
      InitializeComponent();
      // The closing handler is attached in the constructor, so the check applies to every close
      // request.
      Closing += Window_Closing;
    }
    #endregion

    #region private code

    #region window commands and events

    /// <summary>
    /// Any other DataContext, including null, lets the window close.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (this.DataContext is RequirementHistoryDialogModel historyDialogModel)
      {
        if (historyDialogModel.IsRevisionCommandWorking)
        {
          e.Cancel = true;
        }
      }
    }
    #endregion

    #endregion
  }
}
