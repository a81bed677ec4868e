using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineXaml.Resources.Views;

/// <summary>
/// The guideline pane: its chapters in GuidelineControl, each shown by GuidelinePane's chapter template.
/// </summary>
public partial class GuidelinePaneView : UserControl
{
    public GuidelinePaneView()
    {
        InitializeComponent();
    }
}
