/*
 * Code-behind for a requirement-state selection dialog; its OK handler closes the window with a
 * true result, and everything else comes from its markup.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für SelectRequirementStatesFromProjectDialog.xaml
	/// </summary>
	public partial class SelectRequirementStatesFromProjectDialog
	{
		public SelectRequirementStatesFromProjectDialog()
		{
			this.InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
