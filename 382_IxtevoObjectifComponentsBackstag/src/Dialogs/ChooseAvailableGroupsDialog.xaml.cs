/*
 * Code-behind for the group selection dialog: OK closes it with DialogResult true, and every tree
 * selection change makes the AssignableGroupsDialogModel bound to ElementTreeGrid recheck
 * validity.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interactionlogic for ChooseAvailableGroupsDialog.xaml
	/// </summary>
	public partial class ChooseAvailableGroupsDialog
	{
		public ChooseAvailableGroupsDialog()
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

		private AssignableGroupsDialogModel DialogModel => (AssignableGroupsDialogModel) ElementTreeGrid.DataContext;
	}
}
