/*
 * Code-behind for the user selection dialog: OK closes it with DialogResult true, and every tree
 * selection change makes the AssignableUsersDialogModel bound to ElementTreeGrid recheck validity.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interactionlogic for ChooseAvailableUserDialog.xaml
	/// </summary>
	public partial class ChooseAvailableUserDialog
	{
		public ChooseAvailableUserDialog()
		{
			InitializeComponent();			
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			// On a window shown with ShowDialog, setting DialogResult closes it and returns true.
			DialogResult = true;
		}


		public void ElementTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			DialogModel.ForceValidityCheck();
		}

		private AssignableUsersDialogModel DialogModel => (AssignableUsersDialogModel) ElementTreeGrid.DataContext;
	}
}
