using System.Windows;

using Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Properties;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for displaying and editing an Uninterpreted Text Field
  /// </summary>
  public partial class UninterpretedTextFieldDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public UninterpretedTextFieldDialog()
    {
      // The name and text are edited through bindings declared in the XAML.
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
