using System.Windows;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Dialogs;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	/// <summary>
	/// The dialog that picks the activity of a program's project a program activity links to.
	/// </summary>
	public partial class SelectProgramActivityFromProjectDialog
	{
		public SelectProgramActivityFromProjectDialog()
		{
			this.InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		/// <summary>
		/// The tree's selection becomes the dialog model's selected element, which also decides
		/// whether OK is enabled.
		/// </summary>
		private void ElementTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (this.DataContext is SelectProgramActivityFromProjectDialogModel dialogModel)
			{
				dialogModel.SelectedElement = e.NewValue as ViewModel;
			}
		}
	}
}
