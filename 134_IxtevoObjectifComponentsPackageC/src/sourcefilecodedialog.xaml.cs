using System;
using System.Windows;

using Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Properties;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for displaying and editing a Source File Code
  /// </summary>
  public partial class SourceFileCodeDialog : Window
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public SourceFileCodeDialog()
    {
      // The code text is not copied to the model here; only Apply stores it.
      this.InitializeComponent();
    }

    /// <summary>
    /// Close button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClose(object sender, RoutedEventArgs e)
    {
      // Closing sets DialogResult to true whether or not Apply was pressed, so unapplied edits in
      // the text box are not stored.
      this.DialogResult = true;
    }

    /// <summary>
    /// Apply button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnApply(object sender, RoutedEventArgs e)
    {
      // The cast and the store are both inside the try, so a rejected text or a DataContext of the
      // wrong type is shown in a message box and the dialog stays open.
      try
      {
        // Storing the text in the model for possible checking before updating the text property.
        ((SourceFileCodeDialogModel)this.DataContext).Text = this.txtCode.Text;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
      }
    }
  }
}
