/*
 * Constructing the control loads its XAML-defined layout by calling InitializeComponent.
 */
using System.Windows;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
  public partial class ViewportControls
  {
    public ViewportControls()
    {
      InitializeComponent();
    }
  }
}
