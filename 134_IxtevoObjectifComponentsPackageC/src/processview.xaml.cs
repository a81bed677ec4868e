using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// The process browser pane of a project or an organization (ProcessViewModel,
  /// OrganizationProcessViewModel): its process packages as a tree.
  /// </summary>
  public partial class ProcessView : UserControl
  {
    public ProcessView()
    {
      this.InitializeComponent();
    }
  }
}
