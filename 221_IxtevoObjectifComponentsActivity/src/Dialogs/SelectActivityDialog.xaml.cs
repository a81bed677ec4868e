/*
 * Code-behind for an activity picker whose OK handler closes it with a true DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	public partial class SelectActivityDialog
	{

		public SelectActivityDialog()
		{
			InitializeComponent();
		}

		void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

	}
}
