/*
 * Code-behind for a dialog that only loads its markup and, on OK, closes the window with a true
 * result.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ActivityExportToVisioKonfigurationDialog.xaml
	/// </summary>
	public partial class ActivityExportToVisioKonfigurationDialog
	{
		#region Constructor
        public ActivityExportToVisioKonfigurationDialog()
		{
			this.InitializeComponent();
		}
		#endregion


		#region Events
        /// <summary>
        /// Setting DialogResult to true closes a modally shown window and makes ShowDialog return
        /// true.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
		#endregion
	}
}
