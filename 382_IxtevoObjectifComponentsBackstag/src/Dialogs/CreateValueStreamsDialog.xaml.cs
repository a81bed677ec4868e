using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for CreateValueStreamsDialog.xaml
	/// </summary>
	public partial class CreateValueStreamsDialog
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="CreateValueStreamsDialog"/> class.
		/// </summary>
		public CreateValueStreamsDialog()
		{
			// The class has no base type here; the markup root makes it a Window.
			InitializeComponent();
		}

		#endregion
	}
}
