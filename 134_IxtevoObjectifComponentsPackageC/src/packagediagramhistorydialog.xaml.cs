using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Code behind of Package Diagram History Dialog
  /// </summary>
  public partial class PackageDiagramHistoryDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PackageDiagramHistoryDialog()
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
      var model = DataContext as PackageDiagramHistoryDialogModel;

      // A DataContext of another type or null never blocks closing; only a running revision
      // command keeps the window open.
      if (model != null && model.IsRevisionCommandWorking)
      {
        e.Cancel = true;
      }
    }

  }
}
