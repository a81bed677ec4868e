/*
 * Code-behind that only loads the pane dialog's markup; no handlers or state are defined here.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für BurnupChartInstancePaneDialog.xaml
	/// </summary>
	public partial class BurnupChartInstancePaneDialog
	{
        #region Constructur
        public BurnupChartInstancePaneDialog()
		{
			this.InitializeComponent();
		}
        #endregion
    }
}
