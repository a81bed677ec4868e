using System.Windows;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for displaying and editing a Binary File
  /// </summary>
  public partial class BinaryFileDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public BinaryFileDialog()
    {
      // All fields are edited through bindings declared in the XAML.
      this.InitializeComponent();
    }

    /// <summary>
    /// Close button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnOk(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult to true closes the modal dialog and reports acceptance to the caller.
      this.DialogResult = true;
    }
  }
}
