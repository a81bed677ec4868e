namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Controls
{
    /// <summary>
    /// Shows a diagram window model as a document: the diagram's nodes and regions at their places,
    /// scaled by its zoom. The diagram components' dictionaries register it for their diagram windows.
    /// </summary>
    public partial class DiagramView
    {
        public DiagramView()
        {
            InitializeComponent();
        }
    }
}
