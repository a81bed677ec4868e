namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Shows an ImportRequirementsFromWordDialogModel: the step it is at (settings, imports, results),
  /// each with its fields and the commands that move on.
  /// </summary>
  public partial class ImportRequirementsFromWordDialog
  {
    public ImportRequirementsFromWordDialog()
    {
      InitializeComponent();
    }
  }
}
