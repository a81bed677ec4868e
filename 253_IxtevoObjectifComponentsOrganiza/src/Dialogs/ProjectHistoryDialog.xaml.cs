/*
 * Code-behind for the project history window. It hooks its own Closing handler so closing is
 * blocked while the DataContext model reports a revision command working.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ProjectHistoryDialog.xaml
	/// </summary>
	public partial class ProjectHistoryDialog : Window
	{
		public ProjectHistoryDialog( )
		{
			InitializeComponent( );
			Closing += Window_Closing;
		}

		private void Window_Closing( object sender, CancelEventArgs e )
		{
			var vm = DataContext as ProjectHistoryDialogModel;
			// A null or different DataContext gives null rather than true, so closing proceeds.
			if( vm?.IsRevisionCommandWorking == true )
				e.Cancel = true;
		}
	}
}
