using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityXaml.Dialogs
{
    /// <summary>
    /// The activity diagram (ActivityDiagramWindowModel) as the document host shows it: its nodes
    /// placed by their position and size, each with its activity element's name.
    /// </summary>
    public partial class ActivityDiagramWindow : UserControl
    {
        public ActivityDiagramWindow()
        {
            InitializeComponent();
        }
    }
}
