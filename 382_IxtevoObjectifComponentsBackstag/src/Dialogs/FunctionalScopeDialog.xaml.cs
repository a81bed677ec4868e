using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for FunctionalScopeDialog.xaml
	/// </summary>
	public partial class FunctionalScopeDialog : Window
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionalScopeDialog"/> class.
		/// </summary>
		public FunctionalScopeDialog()
		{
			// The window has no code-behind logic; its behaviour comes from the markup and its
			// data context.
			InitializeComponent();
		}

		#endregion

		#region Implementation


		#endregion
	}
}
