/*
 * Code-behind for a closable pane bound to a ViewModel. Once loaded, it scrolls its content to the
 * left edge. Its close handler first removes the bound model from ViewModelFactory and then closes
 * the document-host panes that belong to that model. Any exception is passed to ErrorProvider
 * rather than thrown.
 */
using System;
using System.Windows;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Infragistics.Controls.Charts;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für AgileEarnedValuePane.xaml
	/// </summary>
	public partial class AgileEarnedValuePane : ClosableContentControl
	{
        #region Constructur
        public AgileEarnedValuePane()
		{
			this.InitializeComponent();

			Loaded += AgileEarnedValuePane_Loaded;
		}

        private void AgileEarnedValuePane_Loaded(object sender, RoutedEventArgs e)
        {
			PaneScrollViewer.ScrollToLeftEnd();
        }
        #endregion

        #region Events
        private void Close_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                ViewModel model = this.DataContext as ViewModel;
				// If the DataContext is null or not a ViewModel, nothing is removed or closed.
				if (model != null)
				{
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(model, true);
                    WpfViewService.PaneService.ClosePanesInDocumentContentHost(model);
				}
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}
        #endregion
    }
}
