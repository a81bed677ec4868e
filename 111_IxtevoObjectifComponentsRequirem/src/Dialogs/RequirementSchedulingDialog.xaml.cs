/*
 * Code-behind for the requirement scheduling window, with no logic of its own beyond loading the
 * XAML.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for RequirementSchedulingDialog.xaml
	/// </summary>
	public partial class RequirementSchedulingDialog : Window
	{
		#region Constructors

		public RequirementSchedulingDialog()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
