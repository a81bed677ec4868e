namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// The process state machine diagram in a document pane: its nodes placed by their positions, and its commands.
    /// </summary>
    public partial class ProcessStateMachineDiagramWindow : UserControl
    {
        public ProcessStateMachineDiagramWindow()
        {
            InitializeComponent();
        }
    }
}
