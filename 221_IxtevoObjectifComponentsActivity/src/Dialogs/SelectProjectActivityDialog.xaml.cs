/*
 * Code-behind for choosing one element from a tree, with the choice returned through the
 * SelectProjectActivityDialogModel bound to the inner control. OK and double-click close with a
 * true result only when an element is selected. The set-back button also closes with true but
 * clears the selection, so callers must read SelectedElement, not just DialogResult.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für SelectProjectActivityDialog.xaml
	/// </summary>
	public partial class SelectProjectActivityDialog
	{
		public SelectProjectActivityDialog()
		{
			this.InitializeComponent();
		}
		/// <summary>
		/// Throws InvalidCastException if the control's DataContext is not this model type.
		/// </summary>
		private SelectProjectActivityDialogModel DialogModel { get { return (SelectProjectActivityDialogModel)this.SelectProjectActivityDialogControl.DataContext; } }

		private void OnOk(object sender, RoutedEventArgs e)
		{
			if (DialogModel.SelectedElement != null)
			{
				this.DialogResult = true;
			}
			else
			{
				string message = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
				// A localized text starting with "@" is treated as an unresolved key, and the
				// English fallback text is shown instead.
				if (message.StartsWith("@")) message = "Please select an element.";

				MessageBox.Show(message);
			}
		}
		private void ElementTree_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (this.ElementTree.SelectedItem != null)
			{
				// The selected tree item must be a ViewModel, or this cast throws.
				DialogModel.SelectedElement = (ViewModel)this.ElementTree.SelectedItem;
				this.DialogResult = true;
			}
		}

		private void SetBackButton_Click(object sender, RoutedEventArgs e)
		{
			// A null selection with a true result tells the caller to clear the current
			// assignment.
			DialogModel.SelectedElement = null;
			this.DialogResult = true;
		}
	}
}
