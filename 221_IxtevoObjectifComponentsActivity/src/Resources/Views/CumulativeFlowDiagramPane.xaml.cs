using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    /// The document pane of a cumulative flow diagram: its context, its data points by date and
    /// the refresh and reset commands.
    /// </summary>
    public partial class CumulativeFlowDiagramPane : ClosableContentControl
    {
        public CumulativeFlowDiagramPane()
        {
            InitializeComponent();
        }
    }
}
