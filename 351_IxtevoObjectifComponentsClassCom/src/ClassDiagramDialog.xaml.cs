using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	#region usings

	using Ixtevo.RiaFramework.RiaXamlView;	

	#endregion

	/// <summary>
	/// Interaktionslogik für ClassDiagramDialog.xaml
	/// </summary>
	public partial class ClassDiagramDialog : Window
	{
		#region Constructor

		/// <summary>
		/// The dialog only reports a result; reading the fields and the open-diagram check box is
		/// left to the caller.
		/// </summary>
		public ClassDiagramDialog()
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

	} // class ClassDiagramDialog{}
}
