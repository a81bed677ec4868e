using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// The system browser pane (SystemViewModel): the project's system packages as a tree and the
  /// package component's create command for them.
  /// </summary>
  public partial class SystemView : UserControl
  {
    public SystemView()
    {
      this.InitializeComponent();
    }
  }
}
