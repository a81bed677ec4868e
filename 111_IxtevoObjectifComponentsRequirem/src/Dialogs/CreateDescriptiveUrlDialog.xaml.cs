using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Interaktionslogik für CreateDescriptiveUrlDialog.xaml
  /// </summary>
  public partial class CreateDescriptiveUrlDialog : Window
  {
    #region CTOR

    /// <summary>
    /// The dialog for entering a URL.
    /// </summary>
    public CreateDescriptiveUrlDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region private code

    #region button commands and events

    private void OnOk(object sender, RoutedEventArgs e)
    {
      // When a command is bound, that command decides the outcome. Setting DialogResult here as
      // well would close the dialog before the command ran.
      if (cmdOk.Command == null)
      {
        //if no dialog model command is used, set dialog result = true here.
        DialogResult = true;
      }
    }
    #endregion

    #region window commands and events

    #endregion

    #endregion


  }
}
