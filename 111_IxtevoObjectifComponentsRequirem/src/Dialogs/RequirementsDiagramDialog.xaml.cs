/*
 * Code-behind for a modal requirements diagram dialog whose only logic is confirming it through
 * OK.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Interaktionslogik für RequirementsDiagramDialog.xaml
  /// </summary>
  public partial class RequirementsDiagramDialog : Window
  {
    #region CTOR

    public RequirementsDiagramDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region private code

    #region button commands and events

    /// <summary>
    /// Setting DialogResult closes the window when it was shown with ShowDialog and makes that call
    /// return true.
    /// </summary>
    private void OnOk(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
    #endregion

    #region window commands and events

    #endregion

    #endregion
  }
}
