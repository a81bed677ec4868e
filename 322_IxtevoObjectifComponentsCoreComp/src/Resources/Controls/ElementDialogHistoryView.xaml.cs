/*
 * Code-behind for a user control whose constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ElementDialogHistoryView.xaml
	/// </summary>
	public partial class ElementDialogHistoryView : UserControl
	{
		public ElementDialogHistoryView()
		{
			InitializeComponent();
		}
	}
}
