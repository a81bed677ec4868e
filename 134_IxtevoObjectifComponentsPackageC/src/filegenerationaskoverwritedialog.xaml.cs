using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Properties;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for asking the user if he wants to overwrite a generated file
  /// </summary>
  public partial class FileGenerationAskOverwriteDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public FileGenerationAskOverwriteDialog()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Yes button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnYes(object sender, RoutedEventArgs e)
    {
      // Yes answers for this one file only; no model flag is set, so the caller asks again for the
      // next file.
      this.DialogResult = true;
    }

    /// <summary>
    /// No all button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnNoAll(object sender, RoutedEventArgs e)
    {
      // The model comes from the clicked button's DataContext; when it is missing, the flag is
      // skipped but the dialog still closes.
      FileGenerationAskOverwriteDialogModel model = ((FrameworkElement)sender).DataContext as FileGenerationAskOverwriteDialogModel;
      if (model != null)
      {
        model.OverwriteNever = true;
      }
      // The flag is set before DialogResult, because setting DialogResult closes the dialog and
      // the caller reads the model afterwards.
      this.DialogResult = false;
    }

    /// <summary>
    /// Yes all button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnYesAll(object sender, RoutedEventArgs e)
    {
      FileGenerationAskOverwriteDialogModel model = ((FrameworkElement)sender).DataContext as FileGenerationAskOverwriteDialogModel;
      if (model != null)
      {
        model.OverwriteAlways = true;
      }
      // True together with OverwriteAlways means this file and all later ones are overwritten
      // without asking.
      this.DialogResult = true;
    }
  }
}
