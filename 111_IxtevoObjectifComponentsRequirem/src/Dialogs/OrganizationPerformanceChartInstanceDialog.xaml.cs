namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Shows a OrganizationPerformanceChartInstanceDialogModel: its fields and the commands of its own.
  /// </summary>
  public partial class OrganizationPerformanceChartInstanceDialog
  {
    public OrganizationPerformanceChartInstanceDialog()
    {
      InitializeComponent();
    }
  }
}
