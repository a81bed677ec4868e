using System.Windows;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Shows a ContainsReqRshipDialogModel, also as the SemanticElement of a RequirementContainsLinkDialogModel: its fields and the commands of its own.
  /// </summary>
  public partial class ContainsReqRshipDialog
  {
    public ContainsReqRshipDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// A true DialogResult closes the dialog and tells the caller to apply it.
    /// </summary>
    private void OnOk(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }
}
