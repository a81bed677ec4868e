/*
 * Code-behind for a property selection dialog: OnOk closes it with a true result, and pressing
 * Escape inside the SortableTreeView closes it with false.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Dialogs
{
	public partial class ViewTypePropertySelectionDialog
	{
		public ViewTypePropertySelectionDialog()
		{
			InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void PropertyTree_KeyUp(object sender, KeyEventArgs e)
		{
			if (!(sender is SortableTreeView) || e.Key != Key.Escape)
				return;

			DialogResult = false;
		}
	}
}
