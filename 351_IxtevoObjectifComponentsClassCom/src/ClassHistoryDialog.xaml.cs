/*
 * Stops this dialog closing while its ClassHistoryDialogModel says a revision command is working,
 * so the running command isn't cut off.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ClassHistoryDialog.xaml
	/// </summary>
	public partial class ClassHistoryDialog : Window
	{
		public ClassHistoryDialog()
		{
			this.InitializeComponent();
			this.Closing += Window_Closing;
		}

		void Window_Closing(object sender, CancelEventArgs e)
		{
			// A null or differently typed DataContext fails the pattern match, leaving closing
			// allowed.
			if (this.DataContext is ClassHistoryDialogModel model &&
				model.IsRevisionCommandWorking)
			{
				e.Cancel = true;
			}
		}
	}
}
