/*
 * Code-behind for a replace-requirement window that loads its XAML and closes with a true result
 * when its OK handler runs.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ReplaceRequirementDialog.xaml
	/// </summary>
	public partial class ReplaceRequirementDialog : Window
	{
		#region Constructors

		public ReplaceRequirementDialog()
		{
			InitializeComponent();
		}

		#endregion Constructors

		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
