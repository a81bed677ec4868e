using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Properties;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for displaying and editing a Package.
  /// </summary>
  public partial class PackageDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PackageDialog()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Key down anywhere in dialog; when command is working we handle key down: do nothing
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Until both buttons have their commands bound, no save can be running, so keys pass through
      // unchanged.
      if (this.SaveAndNewButton == null ||
          this.SaveAndNewButton.Command == null ||
          this.SaveButton == null ||
          this.SaveButton.Command == null)
      {
        return;
      }

      if ((this.SaveAndNewButton.Command as ViewCommand).IsWorking ||
          (this.SaveButton.Command as ViewCommand).IsWorking)
      {
        // Every key is swallowed while either save runs, so no key press reaches the dialog until
        // the command finishes.
        e.Handled = true;
      }
    }

    /// <summary>
    /// Window closing; when command is working we handle closing: trick; prevent closing of dialog.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Same unbound-command guard as in the key handler: without bound commands closing is always
      // allowed.
      if (this.SaveAndNewButton == null ||
          this.SaveAndNewButton.Command == null ||
          this.SaveButton == null ||
          this.SaveButton.Command == null)
      {
        return;
      }

      if ((this.SaveAndNewButton.Command as ViewCommand).IsWorking ||
          (this.SaveButton.Command as ViewCommand).IsWorking)
      {
        // Cancelling keeps the window open until both save commands have finished.
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Only in case of initial package dialog menu: SelectedItem property is set in view model package dialog model.
    /// When user changes comboselction, the model must be adapted. So windows event to setting model's value from view.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CboLanguageOnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if ((sender is ComboBox) == false)
      {
        return;
      }
      // Selection changes while the combo box is disabled are not written back to the model.
      if (((sender as ComboBox).IsEnabled) == false)
      {
        return;
      }
      var model = (sender as ComboBox).DataContext as PackageDialogModel;
      if (model == null)
      {
        return;
      }
      // When the model does not allow choosing a language, its current value is kept.
      if (model.CanSelectLanguage==false)
      {
        return;
      }
      // Items are key/value pairs and only the key is stored; an empty or null selection leaves
      // the model unchanged.
      if (e.AddedItems.Count > 0 && e.AddedItems[0] != null)
      {
        model.SelectedLanguage = ((KeyValuePair<string, string>)e.AddedItems[0]).Key;
      }      
    }
  }
}
