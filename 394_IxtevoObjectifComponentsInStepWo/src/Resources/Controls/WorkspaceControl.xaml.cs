using System.Windows.Controls;
using Infragistics.Windows.DockManager.Dragging;
using Infragistics.Windows.DockManager.Events;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for WorkspaceControl.xaml
	/// </summary>
	public partial class WorkspaceControl : UserControl
	{
		public WorkspaceControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Subscribed in the XAML via ToolWindowLoaded, so it runs for every floating pane window
		/// the dock manager creates. The cast assumes e.Window is always an Infragistics
		/// ToolWindow.
		/// </summary>
		private void MainDockingManagerToolWindowLoaded(object sender, PaneToolWindowEventArgs e)
		{
			// Tool windows draw their own frame instead of the operating system's non-client area
			e.Window.UseOSNonClientArea = false;
			// A floating pane's window is a root of its own, as the dialogs 283's ViewService opens: the
			// state machines its views list reach the event manager attached to it.
			Ixtevo.RiaFramework.RiaXamlView.Adapter.EventManager.AttachEventManagerIfNone(e.Window);
		}
	}
}
