using System.ComponentModel;
using System.Windows;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for managing Package Histories
  /// </summary>
  public partial class PackageHistoryDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PackageHistoryDialog()
    {
      this.InitializeComponent();
      // Closing is subscribed in code, so every way of closing, including the title bar, runs the
      // check below.
      this.Closing += this.Window_Closing;
    }


    /// <summary>
    /// Window closing; when command is working we handle closing: trick; prevent closing of dialog.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
      var model = DataContext as PackageHistoryDialogModel;

      // A DataContext of another type or null never blocks closing; only a running revision
      // command does.
      if (model != null && model.IsRevisionCommandWorking)
      {
        e.Cancel = true;
      }
    }
  }
}
