/*
 * Code-behind for the diagram lane window; its OK handler sets DialogResult to true, which closes
 * a window opened with ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for RequirementsDiagramLaneDialog.xaml
	/// </summary>
	public partial class RequirementsDiagramLaneDialog : Window
	{
		public RequirementsDiagramLaneDialog()
		{
			InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{	
			this.DialogResult = true;
		}
	}
}
