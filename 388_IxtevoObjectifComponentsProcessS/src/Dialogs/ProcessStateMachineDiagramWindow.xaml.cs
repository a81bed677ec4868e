namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// The process state machine diagram in a document pane: its commands above DiagramXaml's diagram view.
    /// </summary>
    public partial class ProcessStateMachineDiagramWindow : UserControl
    {
        public ProcessStateMachineDiagramWindow()
        {
            InitializeComponent();
        }
    }
}
