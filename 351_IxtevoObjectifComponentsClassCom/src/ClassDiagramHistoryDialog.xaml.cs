/*
 * Blocks the history dialog from closing while its view model reports a revision command still
 * running; otherwise closing proceeds normally.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ClassDiagramHistoryDialog.xaml
	/// </summary>
	public partial class ClassDiagramHistoryDialog : Window
	{
		public ClassDiagramHistoryDialog()
		{
			this.InitializeComponent();
			this.Closing += Window_Closing;
		}

		void Window_Closing(object sender, CancelEventArgs e)
		{
			// Only a ClassDiagramHistoryDialogModel is checked, so any other DataContext never
			// blocks closing.
			if (this.DataContext is ClassDiagramHistoryDialogModel model &&
				model.IsRevisionCommandWorking)
			{
				e.Cancel = true;
			}
		}
	}
}
