using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	#region usings

	using System.Windows.Controls.Primitives;
	using Ixtevo.RiaFramework.RiaXamlView;

	#endregion

	/// <summary>
	/// Interaktionslogik für ClassDiagramAggregationDialog.xaml
	/// </summary>
	public partial class ClassDiagramAggregationDialog : Window
	{
		#region Constructor

		/// <summary>
		/// Has no save command guard; the Ok button just closes the dialog with a true result.
		/// </summary>
		public ClassDiagramAggregationDialog()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Event handler
		/// <summary>
		/// Handles the Click event of the Ok button control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event 
		/// data.</param>
		private void OnOk(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window opened with ShowDialog and returns true to the
			// caller.
			DialogResult = true;
		} // OnOk()
		#endregion


	} // class ClassDiagramAggregationDialog{}
}
