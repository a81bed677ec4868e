/*
 * Code-behind for a modal requirement reference dialog; confirming it is its only logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Interaktionslogik für RequirementReferenceDialog.xaml
  /// </summary>
  public partial class RequirementReferenceDialog : Window
  {
    #region CTOR

    public RequirementReferenceDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region private code

    #region button commands and events

    /// <summary>
    /// Setting DialogResult closes a window shown with ShowDialog and returns true to the caller.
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
