/*
 * Closable pane whose close button detaches its view model: the click handler takes the
 * DataContext as a ViewModel, removes it from ViewModelFactory, then closes that view model's
 * panes in the document content host, and passes any exception to ErrorProvider.
 */
using System;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class BurnupChartInstancePane : ClosableContentControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BurnupChartInstancePane" /> class.
        /// </summary>
        public BurnupChartInstancePane()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ViewModel vm = DataContext as ViewModel;
                // A DataContext that is null or not a ViewModel makes the click do nothing.
                if (vm != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(vm, true);
                    WpfViewService.PaneService.ClosePanesInDocumentContentHost(vm);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }
    }
}
